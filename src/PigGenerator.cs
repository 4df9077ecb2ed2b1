/*
 * Assembles a pig from prefab parts and wanders it with its Rigidbody. Start instantiates each
 * part as a child and sets a seeded speed. Every physics step, GetAngles refills a weighted list
 * of open headings from raycasts, plus the leader's bearing for followers. Move then turns toward
 * a random entry and steps forward unless the step would reach sea. OnEnable and OnDisable release
 * or freeze the body as the object is shown and hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class PigGenerator : MonoBehaviour
{
    public GameObject pigBody = null;
    public GameObject pigTail = null;

    // Legs
    public GameObject pigLegBackLeft;
    public GameObject pigLegBackRight;
    public GameObject pigLegFrontLeft;
    public GameObject pigLegFrontRight;

    // Nose
    public GameObject pigNose;
    public GameObject pigNoseHoleRight;
    public GameObject pigNoseHoleLeft;

    // Eye
    public GameObject RightEye;
    public GameObject LeftEye;

    // Mouth
    public GameObject PigMouse;

    //Ears
    public GameObject PigHearRight;
    public GameObject PigHearLeft;

    //Ears2
    public GameObject PigHearRight2;
    public GameObject PigHearLeft2;

    //PigEye
    public GameObject PigEyeIrisRight;
    public GameObject PigEyeIrisLeft;

    private Rigidbody rigidBody;
    public List<float> listAngle = new List<float>(new float[] { 0f, 45f, 90f, -45, -90 });
    /// <summary>
    /// Candidate yaw angles in degrees; repeated entries act as weights for Move's random pick.
    /// </summary>
    public List<float> angle = new List<float>();

    private float pigSpeed;
    public float pigRotationSpeed;
    private int direction;
    private WaitForSeconds waitDuration = new WaitForSeconds(1f);
    /// <summary>
    /// Counts OnEnable calls, so the first one, which runs before Start caches rigidBody, does
    /// nothing.
    /// </summary>
    private int counter;

    public Transform leader;
    private Vector3 positionLeader;


    void Start()
    {
        Instantiate(pigBody, transform);
        Instantiate(pigTail, transform);

        // Legs
        Instantiate(pigLegBackLeft, transform);
        Instantiate(pigLegBackRight, transform);
        Instantiate(pigLegFrontLeft, transform);
        Instantiate(pigLegFrontRight, transform);

        // Nose
        Instantiate(pigNose, transform);
        Instantiate(pigNoseHoleRight, transform);
        Instantiate(pigNoseHoleLeft, transform);

        // Eye
        Instantiate(RightEye, transform);
        Instantiate(LeftEye, transform);

        // Mouth
        Instantiate(PigMouse, transform);

        // Ears
        Instantiate(PigHearRight, transform);
        Instantiate(PigHearLeft, transform);

        // Ears2
        Instantiate(PigHearRight2, transform);
        Instantiate(PigHearLeft2, transform);


        //PigEye
        Instantiate(PigEyeIrisRight, transform);
        Instantiate(PigEyeIrisLeft, transform);

        rigidBody = GetComponent<Rigidbody>();
        // Resets Unity's shared random state from the seed and the parent's x, so pigs under the
        // same parent get the same speed.
        Random.InitState(TerrainManager.Instance.seed + (int)transform.parent.position.x);
        pigSpeed = Random.Range(3f, 5f);
        // Range 3 to 5 divided by 3 gives about 1 to 1.67 units per second.
        pigSpeed /= 3;

        this.gameObject.AddComponent<OutOfView>();

    }

    private void GetAngles()
    {
        angle.Clear();
        float dist = 4;

        // A clear forward ray of length 4 adds 0 four times, while each clear side or diagonal ray
        // adds its angle twice. With all five rays clear, 0 fills 4 of 12 entries.
        if (!Physics.Raycast(transform.position + (transform.up * 0.45f) + (transform.forward * 1.3f), transform.forward, dist))
        {
            angle.Add(0f);
            angle.Add(0f);
            angle.Add(0f);
            angle.Add(0f);


        }

        if (!Physics.Raycast((transform.position + (transform.up * 0.45f)) + transform.TransformDirection(new Vector3(0.5f, 0f, 1.2f)), transform.TransformDirection(new Vector3(45, 0, 45)) * 0.4f, dist))
        {
            angle.Add(45f);
            angle.Add(45f);
        }

        if (!Physics.Raycast(transform.position + (transform.up * 0.45f) + transform.right, transform.TransformDirection(new Vector3(45, 0, 0)) * 0.2f, dist))
        {
            angle.Add(90f);
            angle.Add(90f);
        }

        if (!Physics.Raycast(transform.position + (transform.up * 0.45f) - transform.right, transform.TransformDirection(new Vector3(-45, 0, 0)) * 0.2f, dist))
        {
            angle.Add(-90f);
            angle.Add(-90f);
        }

        if (!Physics.Raycast((transform.position + (transform.up * 0.45f)) + transform.TransformDirection(new Vector3(-0.5f, 0f, 1.2f)), transform.TransformDirection(new Vector3(-45, 0, 45)) * 0.4f, dist))
        {
            angle.Add(-45f);
            angle.Add(-45f);
        }

        // Followers add one entry for the leader: Atan2 of local x over z gives a signed yaw, e.g.
        // a leader at local (1, 0, 0) yields 90.
        if (leader != null)
        {
            positionLeader = leader.position;
            Vector3 relativePos = transform.InverseTransformPoint(positionLeader);
            float leaderAngle = Mathf.Atan2(relativePos.x, relativePos.z) * Mathf.Rad2Deg;
            angle.Add(leaderAngle);
        }
    }

    void FixedUpdate()
    {
        GetAngles();
        Move();
    }

    private void Move()
    {
        // When no heading is open, the pig hops upward and creeps forward at one unit per second,
        // ignoring pigSpeed, if that step stays off sea.
        if (angle.Count == 0)
        {
            rigidBody.AddForce(transform.up * 2f, ForceMode.VelocityChange);
            if (AcceptableMovement())
                rigidBody.MovePosition(transform.position + transform.forward * Time.fixedDeltaTime);
        }
        else
        {
            Quaternion rotation;
            direction = Random.Range(0, angle.Count);
            float selectedAngle = angle[direction];
            // Scaling by the step time makes the angle a rate in degrees per second; 90 at a 0.02
            // s step turns 1.8 degrees.
            rotation = Quaternion.Euler(new Vector3(0f, selectedAngle, 0) * Time.fixedDeltaTime);
            rigidBody.MoveRotation(rigidBody.rotation * rotation);

            if (AcceptableMovement())
            {
                Vector3 currentDirection = transform.forward * Time.fixedDeltaTime * pigSpeed;
                rigidBody.MovePosition(transform.position + currentDirection);
            }
            else
            {
                // Turns at 180 degrees per second and clears the list, so the recursive call takes
                // the empty branch and recurses only one level.
                rotation = Quaternion.Euler(new Vector3(0f, 180f, 0) * Time.fixedDeltaTime);
                rigidBody.MoveRotation(rigidBody.rotation * rotation);

                angle.Clear();
                Move();
            }


            GetAngles();
        }
    }

    public bool AcceptableMovement()
    {
        // Probes where a pigSpeed step forward would end; only its x and z are passed to IsSea.
        Vector3 newPosition = transform.position + transform.forward * Time.fixedDeltaTime * pigSpeed;
        return !TerrainManager.Instance.IsSea(new Vector2(newPosition.x, newPosition.z));
    }

    public void OnEnable()
    {
        // On re-enable, the pig is pushed down and may move and turn, with X and Z tilt still
        // frozen.
        if (counter != 0)
        {
            rigidBody.AddForce(-transform.up * 5f, ForceMode.VelocityChange);
            rigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
        counter++;
    }

    public void OnDisable()
    {
        rigidBody.AddForce(-transform.up * 1f, ForceMode.VelocityChange);
        // Hidden pigs are fully frozen until re-enabled.
        rigidBody.constraints = RigidbodyConstraints.FreezeAll;
    }
}
