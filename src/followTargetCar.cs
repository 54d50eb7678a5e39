using UnityEngine;

public class followTargetCar : MonoBehaviour {
    // The player's PoV, set by mainSceneScript.
    public Transform target;

	void LateUpdate () {
        transform.position = target.position;
        transform.rotation = target.rotation;
	}
}
