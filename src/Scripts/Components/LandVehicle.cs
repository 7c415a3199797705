using UnityEngine;

public class LandVehicle : Vehicle
{
    Rigidbody rigidBody;
    float angle;

    public float maxSpeed = 5.0f;
    public float rotationSpeed = 10.0f;

    public override void Init(Part initializer)
    {
        base.Init(initializer);

        // Land vehicles run without AI or follower AI.
        _ai = null;
        _followerAI = null;
        rigidBody = GetComponent<Rigidbody>();
    }

    protected override void Start()
    {
        base.Start();

        //forcing all land vehicles to be in a Train Set at beginning so they are included in Trigger events.
        TrainSetManager.RegisterTrainSet(new Part[] { part });
    }

    void LateUpdate()
    {
        //make sure car up stays in the same plane as the global up so the car doesn't tilt
        this.part.Transform.rotation = Quaternion.Euler(0.0f, part.transform.rotation.eulerAngles.y, 0.0f);
    }

    public void OnConnectedHUD()
    {
        // Seeds angle with the current yaw so the first Steer continues from the present heading.
        angle = this.part.Transform.rotation.eulerAngles.y;
    }

    /**
     * direction: 1 for rotate counter-clockwise; -1 for rotate clockwise
     */
    public void Steer(float direction)
    {
        // Uses fixedDeltaTime, so one call is one physics step. With rotationSpeed 10 and a step
        // of 0.02, direction 1 turns 0.2°. The wrap keeps angle within ±360.
        angle -= rotationSpeed * Time.fixedDeltaTime * direction;
        if (angle < -360)
        {
            angle += 360;
        }
        else if (angle > 360)
        {
            angle -= 360;
        }
        rigidBody.MoveRotation(Quaternion.Euler(Vector3.up * angle));
    }

    public void Drive(float velocity)
    {
        rigidBody.AddRelativeForce(Vector3.forward * velocity, ForceMode.Acceleration);

        //slow down car if it's going too fast

        if (rigidBody.velocity.sqrMagnitude > maxSpeed * maxSpeed)
        {
            rigidBody.velocity = rigidBody.velocity.normalized * maxSpeed;
        }
    }

    /**
     * needed when stopping the car's motion
     */
    public void Decelerate()
    {
        // The lerp factor is maxSpeed × deltaTime. With 5 and 0.02, each call removes 10% of the
        // motion.
        rigidBody.angularVelocity = Vector3.Lerp(rigidBody.angularVelocity, Vector3.zero, maxSpeed * Time.deltaTime);
        rigidBody.velocity = Vector3.Lerp(rigidBody.velocity, Vector3.zero, maxSpeed * Time.deltaTime);
    }
}
