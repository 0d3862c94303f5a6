/*
 * Spawns ice balls at a ShootPoint child on a timer while the player is inside the area reported
 * through the IEventPlay callbacks. Entering starts the Shoot loop, and leaving clears onPlayer so
 * the loop ends at its next check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceShooter : MonoBehaviour, IEventPlay
{
    public Object iceBall;

    public float waitShootTime = 1f;
    public bool isShooter = false;

    private bool onPlayer;
    private Vector3 shootPoint;
    private Coroutine shootRoutine;

    // Start is called before the first frame update
    void Start()
    {
        onPlayer = false;

        Transform target = gameObject.transform.Find("ShootPoint");
        // Stored as a local position because each ball is parented to this transform and placed in
        // that same local space.
        shootPoint = target.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnAreaDetected(GameObject gameObject, GameObject myObject)
    {
        // The flag ignores repeat detections while the player stays; any older loop is stopped before a new one starts.
        if (gameObject.CompareTag("Player") && !onPlayer)
        {
            onPlayer = true;
            if (shootRoutine != null)
            {
                StopCoroutine(shootRoutine);
            }
            shootRoutine = StartCoroutine(Shoot());
        }
    }

    public void OnAreaExit(GameObject gameObject)
    {
        if (gameObject.CompareTag("Player"))
        {
            onPlayer = false;
        }
    }

    /// <summary>
    /// Spawns one ball at once, then one every waitShootTime seconds. After the player leaves, the
    /// current wait finishes and the loop then ends without spawning.
    /// </summary>
    private IEnumerator Shoot()
    {
        while (true)
        {
            if (onPlayer)
            {
                if (isShooter)
                {
                    GameObject iceball = (GameObject)Instantiate(iceBall, Vector3.zero, Quaternion.identity, transform);
                    iceball.transform.localPosition = shootPoint;
                    // The prefab needs a Rigidbody. It gets a random push of 400 to 500 upward and
                    // 600 to 800 toward negative world z, while non-shooter balls are placed with
                    // no force.
                    iceball.GetComponent<Rigidbody>().AddForce(0, Random.Range(400f, 500f), Random.Range(-600f, -800f));
                }
                else
                {
                    GameObject iceball = (GameObject)Instantiate(iceBall, transform);
                    iceball.transform.localPosition = shootPoint;
                }
                
            }
            else
            {
                yield break;
            }
            yield return new WaitForSeconds(waitShootTime);

        }
    }


    public void OnAreaStay(GameObject targetObject, GameObject myObject)
    {
    }
}
