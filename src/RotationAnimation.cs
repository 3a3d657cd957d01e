/*
 * Rocks the object around its z axis without end, using random iTween rotations in which each one
 * schedules the next through its oncomplete callback.
 */
using UnityEngine;

public class RotationAnimation : MonoBehaviour {
	public float MinRotationDistance = 0.0f;
	public float MaxRotationDistance = 0.0f;
	public float MinSpeed = 0.0f;
	public float MaxSpeed = 0.0f;
	public float MinTimeBetweenRotations = 0.0f;
	public float MaxTimeBetweenRotations = 0.0f;
	public float MinAngle = 0.0f;
	public float MaxAngle = 0.0f;

	private float mTimeLeft = 0.0f;
	private bool mPositive = false;

	private void Start() {
		mPositive = Random.Range(0.0f, 1.0f) >= 0.5f;
		doRotation();
	}

	private void doRotation() {
		float distance = Random.Range(MinRotationDistance, MaxRotationDistance);
		// DeltaAngle maps the stored 0–360 angle to -180..180, so 350 reads as -10.
		float currentAngle = Mathf.DeltaAngle(0.0f, transform.localEulerAngles.z);
		// The step turns negative when a positive step would pass MaxAngle, or when mPositive is
		// set and a negative step stays at or above MinAngle. For example, with angle 10, distance
		// 15 and MaxAngle 20, 25 > 20, so the object rotates by -15 to -5.
		if (currentAngle + distance > MaxAngle || (currentAngle - distance >= MinAngle && mPositive)) {
			distance = -distance;
		}

		mPositive = !mPositive;

		// RotateBy takes its amount in fractions of a full turn, hence the division by 360.
		iTween.RotateBy(gameObject, iTween.Hash(
			"delay", Random.Range(MinTimeBetweenRotations, MaxTimeBetweenRotations),
			"amount", new Vector3(0.0f, 0.0f, distance / 360.0f),
			"easetype", iTween.EaseType.easeInOutSine,
			"speed", Random.Range(MinSpeed, MaxSpeed),
			"oncomplete", "doRotation"
		));
	}
}
