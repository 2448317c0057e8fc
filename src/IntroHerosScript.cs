/*
 * Moves its object forward, starting 2 faster than the runner's target speed and slowing by 2 per
 * second. The object is destroyed once its speed drops below zero.
 */
using UnityEngine;

public class IntroHerosScript : MonoBehaviour
{
    float speed;
    // Use this for initialization
    void Start()
    {
        speed = GridBasedRunner.Runner.Instance.Speed.Target + 2;
    }

    void FixedUpdate()
    {
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
        speed -= Time.deltaTime * 2;

        if (speed < 0)
        {
            Destroy(gameObject);
        }
    }
}
