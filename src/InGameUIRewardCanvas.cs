/*
 * Shows a reward board: Open stores the board data and plays an opening effect, whose callback
 * spawns the board prefab, names it and spins it under blur. The OK button closes the screen,
 * destroys the spawned model and invokes the finish action that Open received.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using MiveVex;

public class InGameUIRewardCanvas : MonoBehaviour
{
    public OpenEffect Effect;
    public GameObject RewardScreen;
    public TextMeshProUGUI BoardNameTextMesh;
    public Button OKButton;
    public Transform BoardSpawnTransform;
    System.Action finishAction;

    private BoardData _bd;

    /// <summary>
    /// Set once the board has spawned and cleared by Close; Update spins the board only while it is
    /// set.
    /// </summary>
    bool isBoardRotating = false;   // flag that the board is currently rotating

    /// <summary>
    /// The board screen is built later by the effect's callback, not here.
    /// </summary>
    public void Open(BoardData bd, System.Action finishAction)
    {
        _bd = bd;
        gameObject.SetActive(true);
                

        Effect.Play(OpenBoardScreen);
        this.finishAction = finishAction;
    }

    /// <summary>
    /// Calls finishAction unconditionally, so Open must have set it before the OK button can be
    /// pressed.
    /// </summary>
    public void Close()
    {
        isBoardRotating = false;

        // disable effect       
        RewardScreen.SetActive(false);
        // Every child under the spawn point is destroyed, so the next Open starts empty.
        foreach (Transform model in BoardSpawnTransform)
        {
            Destroy(model.gameObject);
        }

        gameObject.SetActive(false);


        finishAction();        
    }

    void Update()
    {
        if (isBoardRotating)
        {
            Vector3 tmpRot = BoardSpawnTransform.localEulerAngles;
            // 45 degrees per second around local Y, one full turn every eight seconds.
            float newYRot = tmpRot.y + 45f * Time.deltaTime;

            BoardSpawnTransform.localEulerAngles = new Vector3(tmpRot.x, newYRot, tmpRot.z);
        }
    }

    void OpenBoardScreen()
    {
        // enable blur
        CameraBehavior.Instance.GetComponent<MobileBlur>().enabled = true;

        RewardScreen.SetActive(true);

        BoardData bd = _bd;

        string boardName = bd.name;
        string prefabPath = bd.prefabPath;

        Debug.Log("board name : " + boardName + " / prefabpath : " + prefabPath);

        BoardNameTextMesh.text = boardName;

        // Loads the prefab from Resources by its path and parents it under the spinning spawn
        // point, so the Update rotation turns it too.
        GameObject obj = Instantiate(Resources.Load(prefabPath), BoardSpawnTransform) as GameObject;
        Board board = obj.GetComponent<Board>();
        if (board)
        {
            // Particles are switched off when the prefab has a Board component.
            board.ParticleOff();
        }

        // The listener of an earlier open is removed, so one click closes once.
        OKButton.onClick.RemoveAllListeners();
        OKButton.onClick.AddListener(() =>
        {
            Close();
        });
               

        isBoardRotating = true;
    }
}
