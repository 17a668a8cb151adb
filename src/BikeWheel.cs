/*
 * Spins a wheel model each frame about the local axis chosen by _dir, turning 0.2 degrees per unit
 * of the bike's current speed, and stops while paused.
 */
using UnityEngine;

public class BikeWheel : MonoBehaviour
{
    [SerializeField]
    BikeControl _player;
    public enum RotationDirection
    {
        _forward,
        side,
        up
    }
    public RotationDirection _dir;
    public float _speed = 30;
    void Start()
    {
        // Replaces any serialized bike with BikeControl.Instance.
        _player = BikeControl.Instance;
    }

    void Update()
    {
        if (GameManager.isPause)
        {
            return;
        }
        _speed = _player._speed;
        if (_dir == RotationDirection._forward)
        {
            transform.Rotate(Vector3.forward * (_speed * 0.2f));
        }
        if (_dir == RotationDirection.side)
        {
            transform.Rotate(Vector3.right * (_speed * 0.2f));

        }
        if (_dir == RotationDirection.up)
        {
            transform.Rotate(Vector3.up * (_speed * 0.2f));
        }
    }
}
