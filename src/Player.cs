/*
 * Moves the player right by a fixed step each frame and handles a jump whose height depends on how
 * long Space is held, but only while the game is not paused. Its transform, sprite and health are
 * published through static fields so GameLogic and ObstacleLogic can read and change them. Whether
 * it is grounded comes from collisions with objects tagged Ground.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public int maxHealth = 5;
    public float moveSpeed = 2f;
    public float jumpForce = 8f;

    /// <summary>
    /// Reset to maxHealth in Start and lowered by GameLogic.ReduceHealth.
    /// </summary>
    public static int Health;
    public static Transform PlayerTransform;
    public static SpriteRenderer PlayerSprite;

    private bool _isGrounded;
    private bool _isPressed;
    private int _maxPressTime;
    private bool _isFirstSound = true;
    private Animator _animator;

    private void Start()
    {
        PlayerTransform = transform;
        PlayerSprite = GetComponent<SpriteRenderer>();
        _animator = GetComponent<Animator>();
        Health = maxHealth;
    }

    private void Update()
    {
        if (!GameLogic.IsGameStarted)
        {
            return;
        }
        
        Move();
        JumpLogic();
    }

    private void Move()
    {
        // Adds moveSpeed / 100 on x each frame; for example, 2 / 100 = 0.02 units per frame.
        transform.position += new Vector3(moveSpeed / 100, 0, 0);
    }

    private void JumpLogic()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (_isGrounded)
            {
                _isPressed = true;
            }
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
            _isPressed = false;
            _maxPressTime = 0;
            _isFirstSound = true;
        }

        // Holding Space keeps adding upward impulse for up to 30 frames. Releasing Space resets
        // the counter and re-arms the jump sound.
        if (_isPressed && _maxPressTime < 30)
        {
            Jump();
            _maxPressTime++;
        }
    }

    private void Jump()
    {
        // The impulse added each frame is jumpForce / 12; for example, 8 / 12 ≈ 0.67.
        transform.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpForce / 12), ForceMode2D.Impulse);
        _isGrounded = false;
        _animator.SetBool("IsGround", false);

        if (_isFirstSound)
        {
            var audio = FindObjectOfType(typeof(AudioManager)) as AudioManager;
            audio.Play("Oink");
            _isFirstSound = false;
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Ground"))
        {
            _isGrounded = true;
        }

        // The animator is marked grounded on any collision, while _isGrounded is set only by
        // Ground-tagged objects.
        _animator.SetBool("IsGround", true);
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Ground"))
        {
            _isGrounded = false;
        }
    }
}
