    public partial class TutorialController : Singleton<TutorialController>
    {
        public TutorialController() : base() { }

        // Properties -------------------------------------------------------------

        public TutorialType CurrentTutorialType {
            // Reports NONE while no tutorial is current.
            get {
                return (CurrentTutorialData != null)
                    ? (this.CurrentTutorialData.StaticData.TutorialType)
                    : TutorialType.NONE;
            }
        }

        /// <summary>
        /// Set only through SetCurrentTutorial; null means no tutorial is running.
        /// </summary>
        public TutorialData CurrentTutorialData { get; private set; }

        // Methods -------------------------------------------------------------

        public void SetCurrentTutorial(TutorialData data) {
            this.CurrentTutorialData = data;
        }
    }
