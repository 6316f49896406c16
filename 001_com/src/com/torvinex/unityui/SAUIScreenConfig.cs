namespace com.torvinex.unityui
{
    /// <summary>How far the safe region of the screen lies in from each edge (in UI units).</summary>
    public class SAUIScreenConfig
    {
        public struct Offsets
        {
            public float top;
            public float bottom;
            public float left;
            public float right;
        }

        public Offsets Offset;
    }
}
