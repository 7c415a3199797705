using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    private Transform _transform;

    public float speed = 15f;

    // Use this for initialization
    private void Start()
    {
        _transform = GetComponent<Transform>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Spins about the local z axis at speed degrees per second; smoothDeltaTime evens out
        // frame spikes.
        _transform.Rotate(Vector3.forward, Time.smoothDeltaTime * speed);
    }
}
