/*
 * Moves a target and a camera along z from an input field. Each integer typed sets the target's z
 * to that value and the camera's z to 7 less, so 20 gives 20 and 13; text that is not an integer
 * is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZFightingTest : MonoBehaviour {

	public GameObject target;
	public GameObject camera;
	public InputField input;

	void Awake () {
		input.onValueChanged.AddListener((string value)=> {
			int num;
			if (!int.TryParse(value, out num)) return;
			target.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, num);
			camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, num-7);
		});
		
	}

}
