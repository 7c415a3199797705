using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    private Transform obj;

    public float speed = 15f;

    // Use this for initialization
    private void Start()
    {
        obj = GetComponent<Transform>();
    }

    // Update is called once per frame
    private void Update()
    {
        obj.Rotate(Vector3.forward, Time.smoothDeltaTime * speed);
    }
}
