/*
 * Runs a wheel-of-fortune spin as a chain of callbacks, then animates the wheel toward the won
 * slice. SpinTheWheel checks eligibility, which also picks the configuration for today's spin
 * count, and draws a weighted random reward. It saves that reward as pending, then consumes
 * tokens, then updates the daily spin count or date. Only after all of these succeed does the
 * rotation start, and Update advances it until the spin handler is told it has finished. Any
 * failure along the chain clears the spin state and reports OnSpinFailure. Init must run before
 * spinning, because every step uses the handlers it stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace Selrolor.WheelOfFortune
{
    public class WheelOfFortune : MonoBehaviour, IWheelOfFortune
    {
        [Header("Animation parameters")]
        [Tooltip("Defines how wheel will be animated (linear/with deceleration etc.) - time range <0, 1>")]
        [SerializeField] private AnimationCurve spinAnimationPace = AnimationCurve.EaseInOut(0, 0, 1, 1);
        [Tooltip("Length of spinning animation in seconds")]
        [SerializeField] protected float spinAnimationLength = 5f;
        /// <summary>
        /// Both bounds are inclusive; GetNumberOfTurnsToPerform adds 1 because the integer
        /// Random.Range excludes its maximum.
        /// </summary>
        [SerializeField] private int minNumberOfTurnsAfterSpin = 3; // if one turn consists of 360 degrees
        [SerializeField] private int maxNumberOfTurnsAfterSpin = 10;

        [Header("Selection reward parameters")]
        [Tooltip("Sum of probabilities for all rewards in the configuration")]
        [SerializeField] private float probabilityRange = 100f;

        protected List<WoFConfiguration> rewardsConfigurations;
        private WoFReward wonReward;
        /// <summary>
        /// Overwritten by every CanSpinTheWheel call and by restoring, and cleared by
        /// CleanAndRefreshRewards; SelectTheReward and OnSelectedRewardSaved read it.
        /// </summary>
        protected WoFConfiguration lastConfiguration;
        
        private bool rotationStarted = false;
        private bool rotationFinished = false;
        /// <summary>
        /// Runs from 0 to 1; the displayed angle is this value multiplied by targetRotation.
        /// </summary>
        private float rotationProgress = 0;
        private float targetRotation = 0;
        private float animationTimer = 0;

        protected ISpinTokenHandler tokenHandler;
        protected IDateProvider dateProvider;
        protected IRewardKeeper rewardKeeper;
        protected ISpinEventsHandler spinHandler;
        
        private void Update()
        {
            // Animation only advances between OnStartSpinSuccess and the end of the curve.
            if (rotationStarted && !rotationFinished)
                AnimateTheWheel(Time.deltaTime);
        }

        public void Init(List<WoFConfiguration> _rewardsConfigurations, ISpinTokenHandler _tokenHandler = null, IDateProvider _dateProvider = null, IRewardKeeper _rewardKeeper = null, ISpinEventsHandler _spinHandler = null)
        {
            rewardsConfigurations = _rewardsConfigurations;
            // The list is sorted in place by Id, so a position in it matches the number of spins
            // already made today in GetCurrentConfiguration.
            if (rewardsConfigurations != null && rewardsConfigurations.Count > 1)
                rewardsConfigurations.Sort((config1, config2) => config1.Id.CompareTo(config2.Id));

            tokenHandler = _tokenHandler;
            dateProvider = _dateProvider;
            rewardKeeper = _rewardKeeper;
            spinHandler = _spinHandler;

            // Re-initialising drops any reward and rotation held from an earlier spin.
            CleanAndRefreshRewards();
        }

        /// <summary>
        /// Starts rotation calculation. Sets pending rewards into the reward keeper.
        /// Once it's ready, wheel will be animated on picked target angle.
        /// Call IsRotationFinished() to check when reward is ready to be picked up by the player.
        /// </summary>
        public void SpinTheWheel()
        {
            // CanSpinTheWheel must run first: it refreshes lastConfiguration, which
            // SelectTheReward draws from.
            if (CanSpinTheWheel())
            {
                // pick one reward by random value that will determine direction of wheel rotation
                wonReward = SelectTheReward(Random.Range(0f, probabilityRange));
                // Tokens are consumed only after the reward is stored, so an interrupted spin can
                // be restored later.
                rewardKeeper.SavePendingReward(wonReward, lastConfiguration, OnSelectedRewardSaved, OnStartSpinFailure);
            }
            else
                OnStartSpinFailure();
        }

        /// <summary>
        /// Returns true if Spinning the wheel could be recovered from the reward keeper. Last used WoF configuration is also retrieved. 
        /// </summary>
        public bool RestorePendingReward()
        {
            if (rewardKeeper != null)
            {
                wonReward = rewardKeeper.GetPendingReward();
                lastConfiguration = rewardKeeper.GetPendingConfiguration();

                // Both the reward and its configuration must come back non-null; otherwise all
                // spin state is reset.
                return RestoreRewardsIfPossible();
            }
            else
                return false;
        }

        public bool CanSpinTheWheel()
        {
            // Besides checking, this call sets lastConfiguration to the configuration for today's
            // spin.
            lastConfiguration = GetCurrentConfiguration();
            if (lastConfiguration != null && lastConfiguration.RewardsList != null && lastConfiguration.RewardsList.Count > 0 && tokenHandler != null && rewardKeeper != null)
            {
                var idFromToken = tokenHandler.GetNumberOfSpinTokens();
                var idFromBlueToken = tokenHandler.GetNumberOfBlueSpinTokens();
                // One blue token is enough whatever the price; otherwise regular tokens must cover
                // PriceInTokens.
                return idFromToken >= lastConfiguration.PriceInTokens || idFromBlueToken >= 1;
            }
            else
                return false;
        }

        public WoFConfiguration GetCurrentConfiguration()
        {
            if (rewardsConfigurations != null && rewardsConfigurations.Count > 0 && tokenHandler != null && dateProvider != null)
            {
                var delta = HowManyDaysAgoLastSpinWasMade();
                // Spins from earlier days do not count. For example, with three configurations and
                // 2 spins made today this picks index 2, and later spins stay on the last
                // configuration.
                int numberOfDailySpins = delta == 0 ? tokenHandler.GetNumberOfSpinsPerformedToday() : 0;
                // Holding a blue token always selects the first configuration.
                numberOfDailySpins = tokenHandler.GetNumberOfBlueSpinTokens() >= 1 ? 0 : numberOfDailySpins;
                var id = Mathf.Min(numberOfDailySpins, rewardsConfigurations.Count - 1);
                return rewardsConfigurations[id];
            }
            else
                return null;
        }

        private int HowManyDaysAgoLastSpinWasMade()
        {
            // Subtracting DateTime.MinValue and flooring the days gives a whole-day index, so
            // crossing midnight counts as a day: 23:50 to 00:10 the next day gives 1.
            var date = dateProvider.GetCurrentDateUTC() - DateTime.MinValue;
            var lastSpin = dateProvider.GetDateOfLastSpinUTC() - DateTime.MinValue;

            int currentDate = (int)Math.Floor(date.TotalDays);
            int dateOfLastSpin = (int)Math.Floor(lastSpin.TotalDays);

            int delta = currentDate - dateOfLastSpin;
            return delta;
        }

        public bool ShouldSpinningForAdBeAvailable()
        {
            int delta = HowManyDaysAgoLastSpinWasMade();
            // The ad spin is offered only while no spin has been made today.
            if (delta == 0)
                return tokenHandler.GetNumberOfSpinsPerformedToday() == 0;
            else
                return true;
        }

        /// <summary>
        /// Returns WoFConfiguration that was used in the last spin. Might differ from the one returned by GetCurrentConfiguration.
        /// </summary>
        public WoFConfiguration GetLastConfiguration()
        {
            return lastConfiguration;
        }

        public void CleanAndRefreshRewards()
        {
            wonReward = null;
            lastConfiguration = null;
            rotationStarted = false;
            rotationFinished = false;
            rotationProgress = 0;
            targetRotation = 0;
        }

        public bool IsRotationStarted()
        {
            return rotationStarted;
        }

        public bool IsRotationFinished()
        {
            return rotationFinished;
        }

        public float GetRotationProgress()
        {
            return rotationProgress;
        }

        public float GetRotationInDegrees()
        {
            return rotationProgress * targetRotation;
        }

        public WoFReward GetWonReward()
        {
            return wonReward;
        }

        protected void AnimateTheWheel(float deltaTime)
        {
            animationTimer += deltaTime;
            // Once the timer reaches spinAnimationLength the progress snaps to exactly 1.
            float timeIndex = animationTimer / spinAnimationLength;

            if (timeIndex < 1f)
            {
                rotationProgress = spinAnimationPace.Evaluate(timeIndex);
            }
            else
            {
                // end of animation
                rotationProgress = 1f;
                // Setting this stops Update from animating again, so OnSpinFinished is raised once
                // per spin.
                rotationFinished = true;
                if (spinHandler != null)
                    spinHandler.OnSpinFinished();
            }
        }

        protected WoFReward SelectTheReward(float randomValue)
        {
            if (lastConfiguration != null && lastConfiguration.RewardsList != null && lastConfiguration.RewardsList.Count > 0)
            {
                float probabilityStart = 0f;
                int indexOfHighestProbablity = 0;
                for (int i = 0; i < lastConfiguration.RewardsList.Count; i++)
                {
                    // Rewards take consecutive ranges. With probabilities 50, 30 and 20 and a draw
                    // of 65, the running total is 50 after the first reward and 80 after the
                    // second, so the second reward is chosen.
                    probabilityStart += lastConfiguration.RewardsList[i].Probability;
                    // Keeps the first reward with the highest probability as the fallback for
                    // draws beyond the last range.
                    indexOfHighestProbablity = lastConfiguration.RewardsList[i].Probability > lastConfiguration.RewardsList[indexOfHighestProbablity].Probability ? i : indexOfHighestProbablity;
                    if (randomValue <= probabilityStart)
                        return lastConfiguration.RewardsList[i];
                }
                // just in case, floats can lose precision and it might not reach the end of range
                return lastConfiguration.RewardsList[indexOfHighestProbablity];
            }
            else
                return null;
        }

        protected void CalculateTargetRotation(WoFReward reward, WoFConfiguration configuration, int numberOfTurns)
        {
            if (reward != null && configuration != null && configuration.RewardsList != null && configuration.RewardsList.Count > 0)
            {
                float fullTurn = 360f; // 360 degrees for full turn
                float angleForOneReward = fullTurn / configuration.RewardsList.Count;
                // The slice is found by comparing Order values, not references, so a restored
                // reward copy still matches.
                int index = configuration.RewardsList.FindIndex((rewardFromConfig) => rewardFromConfig.Order.Equals(reward.Order));

                // Aims at the middle of the slice. With 4 rewards (90° each), index 2 and 3 turns:
                // 3·360 + 2.5·90 = 1305°.
                targetRotation = (numberOfTurns * fullTurn) + (index + 0.5f) * angleForOneReward;
            }
            else
                targetRotation = 0f;
        }

        private void OnSelectedRewardSaved()
        {
            CalculateTargetRotation(wonReward, lastConfiguration, GetNumberOfTurnsToPerform());
            // Clamping to 0 keeps a negative price from being passed on.
            tokenHandler.ConsumeSpinTokens(Mathf.Max(lastConfiguration.PriceInTokens, 0), OnConsumeSpinTokensSuccess, OnConsumeSpinTokensFailure);
        }

        private bool RestoreRewardsIfPossible()
        {
            if (wonReward != null && lastConfiguration != null)
            {
                CalculateTargetRotation(wonReward, lastConfiguration, GetNumberOfTurnsToPerform());
                // A restored spin is marked as finished with full progress, so the wheel shows its
                // final angle and Update does not animate it again.
                rotationStarted = true;
                rotationFinished = true;
                rotationProgress = 1;
                return true;
            }
            else
            {
                CleanAndRefreshRewards();
                return false;
            }
        }

        private int GetNumberOfTurnsToPerform()
        {
            return Random.Range(minNumberOfTurnsAfterSpin, maxNumberOfTurnsAfterSpin + 1);
        }

        private void OnConsumeSpinTokensFailure()
        {
            // The saved pending reward is removed before failure is reported, and failure is
            // reported whether or not that removal succeeds.
            rewardKeeper.ClearPendingReward(OnStartSpinFailure, OnStartSpinFailure);
        }

        private void OnConsumeSpinTokensSuccess()
        {
            var lastSpin = dateProvider.GetDateOfLastSpinUTC();
            var date = dateProvider.GetCurrentDateUTC();
            // Compares the calendar dates of the UTC times. On the same day the counter is
            // incremented; otherwise the new date is stored first and the counter restarts at 1.
            if (lastSpin.Date == date.Date)
            {
                int numberOfDailySpins = tokenHandler.GetNumberOfSpinsPerformedToday();
                tokenHandler.SetNumberOfSpinsPerformedToday(numberOfDailySpins + 1, OnStartSpinSuccess);
            }
            else
            {
                dateProvider.SetDateOfLastSpinUTC(date, () => tokenHandler.SetNumberOfSpinsPerformedToday(1, OnStartSpinSuccess));
            }
        }

        private void OnStartSpinSuccess()
        {
            rotationStarted = true;
            // The timer restarts here, so every spin plays the whole curve from 0.
            animationTimer = 0;
            if (spinHandler != null) spinHandler.OnSpinStarted();
        }

        private void OnStartSpinFailure()
        {
            CleanAndRefreshRewards();
            if (spinHandler != null) spinHandler.OnSpinFailure();
        }
    }
}
