using UnityEngine;

/// <summary>
/// Moves the car along the road each physics step and keeps its speed, distance and health.
/// </summary>
public class TransformCarController : MonoBehaviour
{
    public float velo;
    public float MinSpeed = 0.2f;
    public float MaxSpeed = 0.8f;
    public float Acceleration = 0.01f;
    public float SteerSpeed = 0.1f;
    public float RoadHalfWidth = 4.5f;
    public float distanceCovered;
    public float health = 100;
    public bool isDestroyed;
    public GameObject centerFrontSpark, rightFrontSpark, leftFrontSpark;

    public void Move(float h, float v)
    {
        if (isDestroyed)
        {
            velo = 0;
            return;
        }
        velo = Mathf.Clamp(velo + v * Acceleration, MinSpeed, MaxSpeed);
        var p = transform.position;
        transform.position = new Vector3(Mathf.Clamp(p.x + h * SteerSpeed, -RoadHalfWidth, RoadHalfWidth), p.y, p.z + velo);
        distanceCovered += velo;
    }
}
