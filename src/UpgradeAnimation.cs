/*
 * Plays an upgrade reveal. PlayAnimation assigns the two small side images and the big image, then
 * fires the "isUpgrade" Animator trigger. PlayParticle hides the side images, pops in the big
 * image and starts both particle systems. Update invokes CompletedCallback once particle1 has
 * stopped. OnEnable resets the layout to side images shown and big image hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.InfiniteRunnerEngine;

public class UpgradeAnimation : MonoBehaviour
{
    public Sprite[] sprites;
    Animator animator;

    public GameObject left;
    public GameObject right;
    public GameObject showImage;
    public ParticleSystem particle1;

    public ParticleSystem starParticle;


    bool isPlayParticle = false;
    /// <summary>
    /// Persists across plays. PlayAnimation replaces it only when given a non-null action, so a
    /// null argument reuses the previous callback.
    /// </summary>
    public System.Action CompletedCallback;

    public System.Action showImageCallback;
    int index;
    void Start()
    {
        animator = GetComponent<Animator>();
    }
    private void OnEnable()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        left.SetActive(true);
        right.SetActive(true);
        showImage.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {

        // The flag is cleared after the callback runs, so each PlayParticle produces at most one
        // completion call.
        if (isPlayParticle && particle1.isStopped)
        {
            Debug.Log("粒子已停止。。。。。。");
            if (CompletedCallback != null)
            {
                CompletedCallback();
            }
            isPlayParticle = false;
        }
        // Pressing R resets the images and replays the animation with the first two sprites.
        if (Input.GetKeyDown(KeyCode.R))
        {
            left.SetActive(true);
            right.SetActive(true);
            showImage.SetActive(false);
            PlayAnimation(sprites[0], sprites[1], () =>
            {
                Debug.Log("粒子停止后执行。。。。。。");
            });
        }
    }
    public object GameDataManager { get; internal set; }

    /// <summary>
    /// The Animator is fetched here if it is still missing, so calling this before Start runs still
    /// works.
    /// </summary>
    public void PlayAnimation(Sprite smallSprite, Sprite bigSprite, System.Action action2 = null)
    {
        if (action2 != null)
        {
            CompletedCallback = action2;
        }
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        left.GetComponent<Image>().sprite = smallSprite;
        right.GetComponent<Image>().sprite = smallSprite;
        showImage.GetComponent<Image>().sprite = bigSprite;
        animator.SetTrigger("isUpgrade");
    }

    public void PlayParticle()
    {
        Debug.Log("开始播放粒子。。。。。。");
        ShowBigImage();
        left.SetActive(false);
        right.SetActive(false);
        particle1.Play();
        starParticle.Play();
        isPlayParticle = true;
    }

    public void ShowBigImage()
    {
        showImage.transform.localScale = Vector3.zero;
        showImage.SetActive(true);
        // The image grows from zero to 1.2 in 0.2 s, then settles back to 1 in another 0.2 s with
        // an overshooting ease.
        LeanTween.scale(showImage, new Vector3(1.2f, 1.2f, 1f), 0.2f).setOnComplete(() =>
        {
            LeanTween.scale(showImage, new Vector3(1, 1, 1), 0.2f).setEaseInOutBack();

        });
    }

    /// <summary>
    /// Stops both particle systems and hides the object. OnEnable restores the starting layout the
    /// next time it is shown.
    /// </summary>
    public void CloseAll()
    {
        particle1.Stop();
        starParticle.Stop();
        this.gameObject.SetActive(false);
    }
}
