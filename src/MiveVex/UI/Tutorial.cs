/*
 * Adds a listener to the OK button that loads the "main_runtime" scene through
 * LoadingSceneManager.
 */
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiveVex.UI
{
    public class Tutorial : MonoBehaviour
    {

        public Button okBtn;

        // Start is called before the first frame update
        void Start()
        {
            okBtn.onClick.AddListener(() =>
            {
                // PlayMainBackground is passed as a delegate and is not called here. The
                // SoundManager instance is looked up at click time.
                LoadingSceneManager.LoadScene("main_runtime", MoreMountains.Tools.Singleton<MoreMountains.InfiniteRunnerEngine.SoundManager>.Instance.PlayMainBackground, null);
            });
        }
    }
}
