/*
 * Drives a Unity car in one of two modes picked from PlayerPrefs in Awake: a Realistic mode that
 * steers and powers WheelColliders, and a Simple mode that pushes the rigidbody forward and slides
 * it sideways. Awake also picks the Simple speed and switches the component off in Garage scenes.
 * Start caches the particle emission modules, the rigidbody and the base values that Update needs.
 * Each frame, Update reads the public steerInput, motorInput and Boost fields, toggles the boost
 * particles, eases the camera FOV and applies force.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RacerController : MonoBehaviour
{

	public RacerMode racerMode = RacerMode.Simple;
	Rigidbody rigid;
	public float maxPower, maxSteer;
	public Transform COM;
	public WheelCollider[] wheel_Colliders;
	public Transform[] wheel_Transforms;
	[HideInInspector]
	public float steerInput, motorInput;
	[HideInInspector]
	public bool Boost;
	public ParticleSystem boostParticle1, boostParticle2;
	ParticleSystem.EmissionModule bp1, bp2;
	float maxPowerTemp;

	//Simple Mechanics
	public float[] speedUpgrades;
	public float moveSpeed, steerSpeed = 30;
	public Transform carBody;
	public bool isMobile = true;
	float moveSpeedTemp;
	public float recoilValue = 1, recoilSpeed = 3;
	Quaternion rotationTemp;
	Camera mainCamera;

	void Awake()
	{

		// Doubles game time for the whole scene, so every Time.deltaTime-based step here also runs
		// twice as fast in real time.
		Time.timeScale = 2;
		
		// Only a stored value of exactly 3 selects Realistic; any other value, including the
		// default 0 for a missing key, gives Simple.
		if(PlayerPrefs.GetInt("RealisticControl")==3)
		{
			racerMode = RacerMode.Realistic;
		}
		else
		{
			racerMode = RacerMode.Simple;
		}

		if(racerMode==RacerMode.Simple)
		{
			// For example, CarID 2 reads key "SpeedUpgrade2", and that level must be a valid index
			// into speedUpgrades.
			moveSpeed = speedUpgrades[PlayerPrefs.GetInt("SpeedUpgrade" + PlayerPrefs.GetInt("CarID"))];
		}

		if (SceneManager.GetActiveScene ().name.Contains ("Garage")) {
			if(GetComponent<AudioSource>())
			{
				GetComponent<AudioSource>().Stop();
			}
			// Disabling here also delays Start until the component is enabled again.
			enabled = false;
		}
	}

	// Use this for initialization
	void Start ()
	{
		bp1 = boostParticle1.emission;
		bp2 = boostParticle2.emission;
		bp1.enabled = false;
		bp2.enabled = false;

		mainCamera = Camera.main;
		rigid = GetComponent<Rigidbody> ();
		rigid.centerOfMass = COM.localPosition;

		if(racerMode==RacerMode.Realistic)
		{
			// Keeps the base power because Update overwrites maxPower every frame.
			maxPowerTemp = maxPower;
		}
		else
		{
			moveSpeedTemp = moveSpeed;
			// Simple mode restores this rotation every frame, so the car body never turns.
			rotationTemp = rigid.transform.rotation;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		CameraFOV ();

		if(racerMode==RacerMode.Realistic)
		{


		if (Boost) 
		{
				bp1.enabled = true;
				bp2.enabled = true;
			// Boost pushes with ten times the saved base power.
			rigid.AddForce (transform.forward * maxPowerTemp * 10 * Time.deltaTime);
			// Raising maxPower also widens the torque clamp below, for example from 100 to 1000.
			maxPower = maxPowerTemp * 10;
		} 
		else 
		{
				bp1.enabled = false;
				bp2.enabled = false;
			rigid.AddForce (transform.forward * maxPowerTemp * Time.deltaTime);
			maxPower = maxPowerTemp;
		} 

		wheel_Colliders [0].steerAngle = steerInput * maxSteer;
		wheel_Colliders [1].steerAngle = steerInput * maxSteer;

		// Clamps steerInput beyond ±1; with maxSteer 30, an input of 1.5 gives 45, which is
		// clamped to 30.
		wheel_Colliders [0].steerAngle = Mathf.Clamp (wheel_Colliders [0].steerAngle, -maxSteer, maxSteer);
		wheel_Colliders [1].steerAngle = Mathf.Clamp (wheel_Colliders [1].steerAngle, -maxSteer, maxSteer);

		// Wheels 0 and 1 steer and wheels 2 and 3 drive, so at least four colliders are needed.
		wheel_Colliders [2].motorTorque =motorInput * maxPower;
		wheel_Colliders [3].motorTorque = motorInput * maxPower;

		wheel_Colliders [2].motorTorque =Mathf.Clamp (wheel_Colliders [2].motorTorque, -maxPower, maxPower);
		wheel_Colliders [3].motorTorque =Mathf.Clamp (wheel_Colliders [3].motorTorque, -maxPower, maxPower);	

		WheelAlign ();

		}

		else {
				if (Boost) {
					// Boost doubles the upgrade speed saved in Start.
					rigid.AddForce (rigid.transform.forward * moveSpeedTemp * 2 * Time.deltaTime);
					bp1.enabled = true;
					bp2.enabled = true;
				} else {
					rigid.AddForce (rigid.transform.forward * moveSpeed * Time.deltaTime);
					bp1.enabled = false;
					bp2.enabled = false;
				}

					if(steerInput>0)
					{
						// Slides the car along its local right at 5.3 units per second and leans
						// the body's z component toward -recoilValue.
						rigid.transform.Translate(Vector3.right * Time.deltaTime * 5.3f);
						carBody.rotation = new Quaternion(carBody.rotation.x,carBody.rotation.y,Mathf.Lerp(carBody.rotation.z,-recoilValue,Time.deltaTime),1);
					}

					if(steerInput<0)
					{
						rigid.transform.Translate(Vector3.right * Time.deltaTime * -5.3f);
						carBody.rotation = new Quaternion(carBody.rotation.x,carBody.rotation.y,Mathf.Lerp(carBody.rotation.z,recoilValue,Time.deltaTime),1);
					}

					rigid.transform.rotation = rotationTemp;
					// Eases the leaning body back to the car's rotation at the rate set by
					// recoilSpeed.
					carBody.rotation = Quaternion.Lerp(carBody.rotation,transform.rotation,Time.deltaTime * recoilSpeed);

		}
	}

	void CameraFOV()
	{
		if (Boost) 
		{
			// Widens slowly toward 67 while boosting and returns toward 60 ten times faster.
			mainCamera.fieldOfView = Mathf.Lerp (mainCamera.fieldOfView, 67, Time.deltaTime * 0.1f);
		} 
		else 
		{
			mainCamera.fieldOfView = Mathf.Lerp (mainCamera.fieldOfView, 60, Time.deltaTime * 1);
		}
	}

	//This method aligns the car's wheel meshes with their wheel colliders
	void WheelAlign()
	{
		Quaternion rot;
		Vector3 pos;

		// wheel_Transforms needs at least as many entries as wheel_Colliders.
		for (int i = 0; i < wheel_Colliders.Length; i++) {
			wheel_Colliders[i].GetWorldPose(out pos,out rot);
			wheel_Transforms[i].position = pos;
			wheel_Transforms[i].rotation = rot;
		}
	}
}
