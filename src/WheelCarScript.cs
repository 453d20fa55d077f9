using UnityEngine;

/// <summary>
/// A car whose chassis holds two wheel joints, one to the rear wheel and one to the front wheel. Go
/// turns the wheels forward, stop backward; the front wheel gets the 4WD share of the motor.
/// </summary>
public class WheelCarScript : CarScript {
    // Engine
    public float minMotorSpeed = 1500;
    public float maxMotorSpeed = 5000;
    public float minMotorTorque = 1000;
    public float maxMotorTorque = 3000;

    // Suspension
    public float minSuspensionFrequency = 2;
    public float maxSuspensionFrequency = 6;

    // Tires
    public float minFriction = 0.5f;
    public float maxFriction = 1.5f;

    // 4WD: the front wheel's share of the motor
    public float minFrontShare = 0;
    public float maxFrontShare = 1;

    private WheelJoint2D rearJoint;
    private WheelJoint2D frontJoint;

    private float motorSpeed;
    private float motorTorque;
    private float frontShare;

    public override GameObject player
    {
        get
        {
            return chassis;
        }
    }

    public override void Awake()
    {
        base.Awake();

        foreach (WheelJoint2D joint in chassis.GetComponents<WheelJoint2D>())
        {
            if (joint.connectedBody.gameObject == rearWheel)
                rearJoint = joint;
            else if (joint.connectedBody.gameObject == frontWheel)
                frontJoint = joint;
        }
    }

    void Update()
    {
        // Negative motor speed turns the wheels forward.
        float direction = go ? -1 : (stop ? 1 : 0);

        Drive(rearJoint, direction, 1);
        Drive(frontJoint, direction, frontShare);
    }

    void Drive(WheelJoint2D joint, float direction, float share)
    {
        joint.useMotor = direction != 0 && share > 0;

        JointMotor2D motor = joint.motor;
        motor.motorSpeed = motorSpeed * direction;
        motor.maxMotorTorque = motorTorque * share;
        joint.motor = motor;
    }

    public override void ApplyUpgrade(int upgrade, float value)
    {
        switch (upgrade)
        {
            case 0:
                motorSpeed = Mathf.Lerp(minMotorSpeed, maxMotorSpeed, value);
                motorTorque = Mathf.Lerp(minMotorTorque, maxMotorTorque, value);
                break;
            case 1:
                float frequency = Mathf.Lerp(minSuspensionFrequency, maxSuspensionFrequency, value);
                foreach (WheelJoint2D joint in new WheelJoint2D[] { rearJoint, frontJoint })
                {
                    JointSuspension2D suspension = joint.suspension;
                    suspension.frequency = frequency;
                    joint.suspension = suspension;
                }
                break;
            case 2:
                // A material of their own, so the prefab's shared one stays as it is.
                PhysicsMaterial2D material = new PhysicsMaterial2D();
                material.friction = Mathf.Lerp(minFriction, maxFriction, value);
                rearWheel.GetComponent<Collider2D>().sharedMaterial = material;
                frontWheel.GetComponent<Collider2D>().sharedMaterial = material;
                break;
            case 3:
                frontShare = Mathf.Lerp(minFrontShare, maxFrontShare, value);
                break;
        }
    }
}
