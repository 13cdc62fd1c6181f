/*
 * Builds one instance of each game service in the singleton's constructor and exposes each through
 * its interface. Setters are private, so outside code reads these services but cannot replace them
 * after construction.
 */
using Selrolor.TdF;

namespace Selrolor.TdF
{
    class ServiceLocator : Singleton<ServiceLocator>
    {
        // Constructors ----------------------------------------------------
        internal ServiceLocator() 
        {
            this.DailyReward = new DailyRewardService();
            this.Logging = new LoggingService();
            this.Staff = new StaffUpgradeService();
            this.Info = new InfoService();
            this.PlayerBehaviour = new PlayerBehaviourDataService();
        }

        // API -------------------------------------------------------------

        public IDailyRewardService DailyReward { get; private set; }
        public ILoggingService Logging { get; private set; }
        public IStaffUpgradeService Staff { get; private set; }
        public IInfoService Info { get; private set; }
        public IPlayerBehaviourDataService PlayerBehaviour { get; private set; }
    }
}
