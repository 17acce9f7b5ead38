using UnityEngine;

public class Ball : MonoBehaviour
{
    public float Duration;   // Позволяет задать время, по истечении которого шарик будет удалён
    public float MoveSpeed;  // Позволяет задать скорость, с которой будет двигаться шарик

    protected float _VarSpeed;   // Переменная отвечающая за скорость движения
    protected Transform _ThisTransform; // Позиция шарика в пространстве
    protected virtual void Start()
    {
        _ThisTransform = GetComponent<Transform>();   // Получение компонента, содержащего информацию о позиции
        // Read once here, so changing MoveSpeed after Start has no effect.
        _VarSpeed = MoveSpeed;

        if (Duration > 0)
            Destroy(gameObject, Duration);  // Удалить шарик по истечении времени, если оно больше нуля
    }

    protected virtual void Update()
    {
        // Moves along the ball's own forward axis; deltaTime makes the speed units per second at
        // any frame rate.
        _ThisTransform.Translate(Vector3.forward * _VarSpeed * Time.deltaTime);
    }
}
