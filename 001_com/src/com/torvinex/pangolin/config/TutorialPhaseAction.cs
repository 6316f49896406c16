using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// What a tutorial phase does when it closes. Each subtype nests its own fields under its own key
    /// (3 OpenDialogAction), which ReadAndCreate uses to pick the class.
    /// </summary>
    public class TutorialPhaseAction : RakshaItem, DerivedRakshaItem
    {
        public TutorialPhaseAction()
        {
        }

        public TutorialPhaseAction(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// Scans ahead for the first subtype key to choose the class, then rewinds and reads the whole
        /// message into that instance; with no subtype key it is a plain TutorialPhaseAction.
        /// </summary>
        public static TutorialPhaseAction ReadAndCreate(ProtoInput _input)
        {
            ProtoInput.CheckpointItem checkpointItem = _input.StartCheckPoint();
            TutorialPhaseAction instance = null;
            do
            {
                int key = _input.ReadFieldHeader();
                if (key == 0)
                {
                    break;
                }
                switch (key)
                {
                    case 3:
                        instance = new OpenDialogAction();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            while (instance == null);
            if (instance == null)
            {
                instance = new TutorialPhaseAction();
            }
            _input.RestoreCheckpoint(checkpointItem);
            _input.ReadObject(instance);
            return instance;
        }
    }
}
