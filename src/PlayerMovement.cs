using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves by translating the transform, not through the Rigidbody.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    public float speed = 10f; // Скорость перемещения

    private Rigidbody _rb;

    void Start()
    {
        _rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        MovementLogic();
    }

    private void MovementLogic()
    {
        float horizontalInput = Input.GetAxis("Horizontal"); // A/D или стрелочки влево/вправо
        float verticalInput = Input.GetAxis("Vertical");     // W/S или стрелочки вверх/вниз

        // Создаем вектор движения
        Vector3 movement = new Vector3(horizontalInput, 0f, verticalInput);

        // Translate defaults to local space, so the input follows the object's facing. It is
        // scaled by the fixed step.
        transform.Translate(movement * speed * Time.fixedDeltaTime);
    }
}
