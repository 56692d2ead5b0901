/*
 * Drifts an object across the screen and sends it back inward with a new random speed on any axis
 * whose screen position leaves the view. Tile hides child 1, disables the collider and plays the
 * particle effect, then ShowCloud restores both after 80 seconds.
 */
using UnityEngine;
using System.Collections;

public class MoveObjInScreen : MonoBehaviour
{
    public float Speed;
    public Camera mainCamera;
    public Vector3 Direct;
    public Vector2 screen;
    public ParticleSystem particle;
    // Use this for initialization
    void Start ()
	{
	    screen = new Vector2(Screen.width, Screen.height);
    }

    public void Tile()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        GetComponent<BoxCollider2D>().enabled = false;
        particle.Play();
        StartCoroutine(ShowCloud());
    }

    IEnumerator ShowCloud()
    {
        yield return new WaitForSeconds(80);
        transform.GetChild(1).gameObject.SetActive(true);
        GetComponent<BoxCollider2D>().enabled = true;
    }
    // Update is called once per frame
    void Update ()
	{
        transform.localPosition += Direct*Speed*Time.deltaTime;
	    Vector3 pos = mainCamera.WorldToScreenPoint(transform.position);
	    // Each axis is checked on its own: leaving the left edge sets x to a positive value
	    // between 0.2 and 1, leaving the right edge a negative one, so the object turns back in.
	    if (pos.x<0)
	    {
	        Direct.x = Random.Range(0.2f, 1f);
	    }
	    if (pos.x > Screen.width)
	    {
	        Direct.x = -Random.Range(0.2f, 1f);
	    }
	    if (pos.y < 0)
	    {
	        Direct.y = Random.Range(0.2f, 1f);
	    }
	    if (pos.y > Screen.height)
	    {
	        Direct.y = -Random.Range(0.2f, 1f);
	    }
	}
}
