/*
 * Moves a 2D body horizontally from A/D keys, reading keys in Update and setting velocity in
 * FixedUpdate while keeping vertical velocity for gravity.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float Speed;
    float movex;
    void Start()
    {
        // Overrides any inspector value, so the speed is 5 units per second in every case.
        Speed = 5;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.A))
        {
            movex = -1;

        }
        else if (Input.GetKey(KeyCode.D))
        {
            movex = 1;
        }
        else
        {
            movex = 0;
        }
    }
    private void FixedUpdate()
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(movex * Speed, GetComponent<Rigidbody2D>().velocity.y);
    }
}
