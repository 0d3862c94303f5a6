/*
 * Drives the fever gauge UI by showing at most one of three state panels (normal, waiting, fever)
 * to match the state passed to ChangeState. Each state helper compares against currentState, and
 * ChangeState updates that field only after the helper returns, so panels are switched only when a
 * state is entered. Entering fever starts a Timing coroutine that drains the fever gauge over the
 * given duration and then switches back to the normal state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;

namespace MiveVex.UI
{
    public class FeverUIComponent : Singleton<FeverUIComponent>
    {
        private FeverComponent.FeverState currentState;
        public GameObject onNormalStateGO;
        public Image normalGauge;
        public Image normalGaugeBackground;
        public Image onNormalFireImage;
        public GameObject onWaitingStateGO;
        public Image onWaitingFireImage;
        public Animator onWaitingFeverAnimator;
        public GameObject onWaitingBtn;
        public GameObject onFeverStateGO;
        public Image onFeverGauge;
        public Image onFeverGaugeBackground;
        public Image onFeverFireImage;

        private AudioSource audioSource;

        protected override void Awake()
        {
            base.Awake();
            // All panels and the waiting button stay hidden until ChangeState is first called.
            onNormalStateGO.SetActive(false);
            onWaitingStateGO.SetActive(false);
            onFeverStateGO.SetActive(false);
            onWaitingBtn.SetActive(false);
        }

        private void OffAll()
        {
            // When the recorded state is already NONE, the panels are left as they are.
            if (currentState == FeverComponent.FeverState.NONE)
                return;

            onNormalStateGO.SetActive(false);
            onWaitingStateGO.SetActive(false);
            onFeverStateGO.SetActive(false);
            onWaitingBtn.SetActive(false);
        }

        private void OnNormal(float fillAmount)
        {
            if (currentState != FeverComponent.FeverState.ON_NORMAL)
            {
                onNormalStateGO.SetActive(true);
                onWaitingStateGO.SetActive(false);
                onFeverStateGO.SetActive(false);
                onWaitingBtn.SetActive(false);
            }
            // The gauge shows the raw amount over FeverComponent's maxFeverGaugeAmount: 50 out of
            // a maximum of 100 fills it halfway (0.5). The fill updates on every call, not only on
            // entry.
            normalGauge.fillAmount = fillAmount / FeverComponent.Instance.maxFeverGaugeAmount;
        }

        private void OnWaiting()
        {
            if (currentState != FeverComponent.FeverState.ON_WAITING)
            {
                onNormalStateGO.SetActive(false);
                onWaitingStateGO.SetActive(true);
                onFeverStateGO.SetActive(false);
                onWaitingBtn.SetActive(true);
                // The waiting animation starts only when the waiting state is entered, not on
                // repeated ON_WAITING calls.
                onWaitingFeverAnimator.Play("fever full_start");
            }
        }

        private void OnFever(float feverDurationTime)
        {
            onNormalStateGO.SetActive(false);
            onWaitingStateGO.SetActive(false);
            onFeverStateGO.SetActive(true);
            onWaitingBtn.SetActive(false);

            // Unlike the other helpers, this one always resets the panels and starts a new drain
            // coroutine, even when the state is already fever.
            MovementEffects.Timing.RunCoroutine(ChangeFeverGaugeAmount(feverDurationTime));
        }

        private void OnDestroy()
        {
            // Kills the Timing coroutines so the drain loop started in OnFever does not keep
            // running after this object is destroyed.
            MovementEffects.Timing.KillCoroutines();
        }

        private IEnumerator<float> ChangeFeverGaugeAmount(float feverDurationTime)
        {
            var startTime = Time.timeSinceLevelLoad;
            while (startTime + feverDurationTime > Time.timeSinceLevelLoad)
            {
                // The loop stops early once the gauge Image has been destroyed, which Unity's
                // object test reports as false.
                if (!onFeverGauge)
                    break;
                // The fill is the remaining share of the duration: with 10 seconds and 4 elapsed
                // it is (10 - 4) / 10 = 0.6, and it falls to 0 at the end.
                onFeverGauge.fillAmount = (feverDurationTime - (Time.timeSinceLevelLoad - startTime)) / feverDurationTime;
                yield return MovementEffects.Timing.WaitForOneFrame;
            }

            MoreMountains.InfiniteRunnerEngine.SoundManager.Instance.StopSound(audioSource, null);
            // The switch back to ON_NORMAL uses the default fillAmount of 0, so the normal gauge
            // starts empty.
            ChangeState(FeverComponent.FeverState.ON_NORMAL);
        }

        public void ChangeState(FeverComponent.FeverState state, float fillAmount = 0, float feverDurationTime = 0)
        {
            switch (state)
            {
                case FeverComponent.FeverState.NONE:
                    OffAll();
                    currentState = FeverComponent.FeverState.NONE;
                    break;
                case FeverComponent.FeverState.ON_NORMAL:
                    OnNormal(fillAmount);
                    currentState = FeverComponent.FeverState.ON_NORMAL;
                    break;
                case FeverComponent.FeverState.ON_WAITING:
                    OnWaiting();
                    currentState = FeverComponent.FeverState.ON_WAITING;
                    break;
                case FeverComponent.FeverState.ON_FEVER:
                    OnFever(feverDurationTime);
                    currentState = FeverComponent.FeverState.ON_FEVER;
                    break;
            }

        }
    }
}
