using UnityEngine;
using System.Collections.Generic;

public class CarControl : MonoBehaviour {
    // The player's car takes its inputs from mainSceneScript.GetInput; a bot sets its own.
    public bool human;
    public float inputTorque;
    public float inputSteer;
    // A bot drives at target[currentWaypoint]; mainSceneScript fills the list, the player first.
    public List<GameObject> target = new List<GameObject>();
    public int currentWaypoint;
    public int hitPoints = 1000;
    public bool isAlife = true;
    public int roundMoney;
    public GameObject carHealth;
    public GameObject marker;
    public Transform PoV;

    // Units per second at full throttle, degrees per second at full lock, hit points per contact.
    const float speed = 6;
    const float turnSpeed = 150;
    const int damage = 50;

	void FixedUpdate () {
        if (carHealth != null)
            carHealth.GetComponent<GUIText>().text = hitPoints.ToString();
        if (!isAlife)
            return;
        if (!human)
        {
            // A wrecked target is left for the next one in the list.
            if (!target[currentWaypoint].GetComponent<CarControl>().isAlife)
                currentWaypoint = (currentWaypoint + 1) % target.Count;
            inputSteer = transform.InverseTransformPoint(target[currentWaypoint].transform.position).x < 0 ? -1 : 1;
            inputTorque = 1;
        }
        transform.Rotate(0, inputSteer * turnSpeed * Time.deltaTime, 0);
        transform.position = transform.position + transform.forward * (inputTorque * speed * Time.deltaTime);
	}

    // Each contact with another car costs hit points; the player's car earns 5 for it and shows the
    // reward badge, which mainSceneScript hides again.
    void OnCollisionEnter (Collision collision) {
        if (!isAlife || collision.gameObject.GetComponent<CarControl>() == null)
            return;
        // With no physics to part them, the knock throws the car back as far again from the other.
        transform.position = transform.position + (transform.position - collision.gameObject.transform.position);
        hitPoints -= damage;
        if (hitPoints <= 0)
        {
            hitPoints = 0;
            isAlife = false;
        }
        if (human)
        {
            roundMoney += 5;
            ((mainSceneScript)FindObjectOfType(typeof(mainSceneScript))).fivePoints.gameObject.SetActive(true);
        }
    }
}
