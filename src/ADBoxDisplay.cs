/*
 * Shows the current ad box as a 3D model and tracks its countdown through the Progress states.
 * OnEnable builds the model from GameDataManager.Instance.CurrentAdBox and picks Progressing,
 * Completed or Empty. Update then recomputes the remaining time each frame and moves to Completed
 * once endDate passes. Every state change goes through the virtual Switch, which passes the state
 * to the model's AdboxContainer before subclasses adjust their own UI.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MiveVex;

public class ADBoxDisplay : MonoBehaviour
{
    public enum Progress
    {
        New,
        Progressing,
        Completed,
        Empty,
        Opening,
    }
    protected Progress currProgress;
    protected AdboxContainer currAdboxModel;

    public SimpleUI.ThreeD.CanvasMeshElement ModelViewer;
    public Transform ModelContainer;
    public TextMeshProUGUI TimeText;
    public GameObject[] BoxPrefabs;

    protected GameObject currentSelectedBoxObject;
    /// <summary>
    /// Fraction of the cooldown that has elapsed, for example 0.8 with one of five minutes left; it
    /// is written on each Progressing frame for subclasses to display.
    /// </summary>
    protected float percent;

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
        CreateCurrentAdBox();
    }

    /// <summary>
    /// Both branches build the model so a finished box is still shown, and Switch runs after
    /// creation so the new model receives the trigger.
    /// </summary>
    protected void CreateCurrentAdBox()
    {
        AdBox box = GameDataManager.Instance.CurrentAdBox;
        long now = MiveVex.MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow);

        if (box != null)
        {
            if (box.endDate > now)
            {
                CreateCurrentSelectedBox(box.type);
                Switch(Progress.Progressing);
            }
            else
            {
                CreateCurrentSelectedBox(box.type);
                Switch(Progress.Completed);
            }
        }
        else
        {
            DestroyCurrentSelectedBox();
            Switch(Progress.Empty);
        }
    }

    protected virtual void Update()
    {
        AdBox box = GameDataManager.Instance.CurrentAdBox;

        // Opening is excluded so a box that disappears while it is being opened keeps that state
        // instead of dropping to Empty.
        if(box == null && currProgress != Progress.Empty && currProgress != Progress.Opening)
        {
            Switch(Progress.Empty);
            return;
        }

        if (box != null)
        {
            // Progressing
            if (currProgress == Progress.Progressing)
            {
                long endDate = GameDataManager.Instance.CurrentAdBox.endDate;
                long now = MiveVex.MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow);

                if (endDate <= now)
                {
                    Switch(Progress.Completed);
                }
                else
                {
                    long remain = endDate - now;
                    long totalCooltimeMillSec = 0;

                    if (GameDataManager.Instance.CurrentAdBox.type == (int)AdBox.AdBoxType.Min5)
                        totalCooltimeMillSec = 300000L;
                    else if (GameDataManager.Instance.CurrentAdBox.type == (int)AdBox.AdBoxType.Min30)
                        totalCooltimeMillSec = 1800000L;
                    else if (GameDataManager.Instance.CurrentAdBox.type == (int)AdBox.AdBoxType.Hour2)
                        totalCooltimeMillSec = 7200000L;
                    else
                        totalCooltimeMillSec = 21600000L;

                    // Example: a Min5 box with 60000 ms left gives 1 - 60000/300000 = 0.8 and the
                    // text 00:01:00. Any type other than the three named ones uses the six-hour
                    // total.
                    percent = (1f - ((float)remain / (float)totalCooltimeMillSec));
                    System.TimeSpan t = System.TimeSpan.FromMilliseconds(remain);
                    TimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                    t.Hours,
                                    t.Minutes,
                                    t.Seconds);
                }
            }
        }
    }

    /// <summary>
    /// type is used directly as an index into BoxPrefabs, so the array order must follow the
    /// AdBoxType values. The model is reset to the container origin, and its UIRendererForScaling
    /// becomes the only renderer the viewer scales.
    /// </summary>
    protected virtual GameObject CreateCurrentSelectedBox(int type)
    {
        DestroyCurrentSelectedBox();

        currentSelectedBoxObject = Instantiate(BoxPrefabs[type], ModelContainer);
        Transform tf = currentSelectedBoxObject.transform;
        tf.localPosition = Vector3.zero;
        tf.localRotation = Quaternion.identity;

        currAdboxModel = currentSelectedBoxObject.GetComponent<AdboxContainer>();
        currAdboxModel.DisableFX();

        ModelViewer.rendererToScale = new Renderer[1];
        ModelViewer.rendererToScale[0] = currAdboxModel.UIRendererForScaling;

        ModelViewer.ScaleRenderer(1.0f);

        return currentSelectedBoxObject;
    }

    protected void DestroyCurrentSelectedBox()
    {
        if (currentSelectedBoxObject != null)
        {
            // Destroy only takes effect at the end of the frame, so deactivating first hides the
            // model at once and keeps it out of any GetComponentsInChildren call made before then.
            currentSelectedBoxObject.gameObject.SetActive(false);
            Destroy(currentSelectedBoxObject);
        }
    }

    protected virtual void Switch(Progress newProgress)
    {
        currProgress = newProgress;

        // Unity's null check also skips the trigger once the model object has been destroyed.
        if (currAdboxModel)
        {
            currAdboxModel.SetTrigger(newProgress);
        }
    }
}
