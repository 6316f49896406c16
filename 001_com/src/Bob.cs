/*
 * Moves the object up and down on a sine wave around the height it had at Start, and leaves x and
 * z as they are. Awake caches the Transform and Start records the starting position. Update then
 * rewrites only y each frame, and IsLocal picks local or world space for both reads and writes.
 */
using UnityEngine;

public class Bob : MonoBehaviour
{
    private Vector3 StartPos;

    public float Speed = 2.0f;
    public float Height = 1.0f;

    private Transform _CachedTransform;

    public bool IsLocal;
    public Transform CachedTransform { get { return _CachedTransform; } }
    public Vector3 Position
    {
        get
        {
            return IsLocal ? CachedTransform.localPosition : CachedTransform.position;
        }
        set
        {
            if (IsLocal)
            {
                CachedTransform.localPosition = value;
            }
            else
            {
                CachedTransform.position = value;
            }
        }
    }
    private void Awake()
    {
        _CachedTransform = transform;
    }

    public void Start()
    {
        StartPos = Position;
    }

    public void Update()
    {
        // Speed is the length of one cycle in seconds. With Speed 2 and Time.time 0.5, period is
        // 0.25, the sine is 1, and y sits at StartPos.y + Height.
        float period = (Time.time % Speed) / Speed;
        float angle = Mathf.Sin(period * 360.0f * Mathf.Deg2Rad);

        float delta = angle * Height;

        Vector3 newPos = Position;
        newPos.y = StartPos.y + delta;
        Position = newPos;
    }
}
