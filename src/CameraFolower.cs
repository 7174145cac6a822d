using UnityEngine;

/// <summary>
/// Battle camera: keeps the head of the followed snake in the middle of the view.
/// </summary>
public class CameraFolower : MonoBehaviour
{
    [SerializeField]
    private AudioListener battleAudioListener;

    private Snake snake;

    public AudioListener BattleAudioListener => battleAudioListener;

    public void Follow(Snake _snake)
    {
        snake = _snake;
    }

    void LateUpdate()
    {
        if (snake == null || snake.HeadActor == null)
        {
            return;
        }

        Vector3 headPosition = snake.HeadActor.Transform.position;
        transform.position = new Vector3(headPosition.x, headPosition.y, transform.position.z);
    }
}
