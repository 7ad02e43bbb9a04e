using UnityEngine;

/// <summary>
/// One shot per space press; only the nearest hit is checked, so a car behind any other collider
/// gets no mark.
/// </summary>
public class Raycast_Bullet_Mark : MonoBehaviour {
    //Variable to hold ray collision data
    RaycastHit Ray_Cast_Collision_Data;
    //We may shoot a "marker" to object we hit
    public GameObject Bullet_Mark;
    //Length of the debug ray drawn in the scene view
    int Ray_Distance = 2;

    void Start () {
    }
        
	/// <summary>
	/// The drawn ray is only Ray_Distance long, but the raycast itself has no length limit. Marks
	/// aren't parented to the car, so a moving car leaves them behind.
	/// </summary>
	void Update () {
        //Use debug to see ray in scene view in Editor
        Debug.DrawRay(transform.position, transform.forward * Ray_Distance, Color.green);
        //Is the space key pressed
        if(Input.GetKeyDown("space")){
            //If raycast hits something
            if(Physics.Raycast(transform.position, transform.forward, out Ray_Cast_Collision_Data))
            {                
                //Check object which raycast has hit
                if(Ray_Cast_Collision_Data.collider.gameObject.tag == "AICars")
                {
                    //Check raycast hit distance and position on object
                    Debug.Log("Hit at Distance: "+Ray_Cast_Collision_Data.distance);
                    Debug.Log("Hit at Point: "+Ray_Cast_Collision_Data.point.ToString());
                    //Create bullet mark/hole at collision position and rotation
                    GameObject ray_bullet_hole = Instantiate(Bullet_Mark, Ray_Cast_Collision_Data.point, Quaternion.LookRotation(Ray_Cast_Collision_Data.normal)) as GameObject;
                    //Just offset it to adjust mark
                    ray_bullet_hole.transform.Rotate(Vector3.right * 90);
                    //Destroy bullet in 3 seconds
                    Destroy(ray_bullet_hole, 3f);
                }
            }
        }
    }

}
