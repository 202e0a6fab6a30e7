/*
 * Moves the player with a CharacterController in FixedUpdate: input sets horizontal velocity,
 * gravity and jumps change vertical velocity, mouse X turns the root, and Movement applies a
 * horizontal then a vertical move, each refreshing the grounded flag. LateUpdate turns the body
 * model to face opposite its planar velocity.
 */
using UnityEngine;

public class PlayerMover : MonoBehaviour {
	
	public static PlayerMover Instance;
	
	public float moveSpeed = 10;
	public float acceleration = 10;
	public float gravity = 10;
	public float jumpVel = 1;
	public float mouseTurnSpeed = 10;
	
	public Animator animator;
	
	public Vector3 velocity = Vector3.zero;
	
	private CharacterController _cctrl;
	
	public bool grounded;
	
	public PlayerChaseCam cam;
	
	public Transform body;
	
	void Awake() {
	
		Instance = this;
		
		_cctrl = GetComponent<CharacterController>();
		animator = body.GetComponent<Animator>();
	}
	
	void FixedUpdate() {
		
		float timeScale = GameManager.Instance.timeScalar;
		
		var horz = Input.GetAxis("Horizontal");
		var vert = Input.GetAxis("Vertical");
		
		var moveDir = transform.right*horz+transform.forward*vert;
		
		//clamp it...
		if(moveDir.sqrMagnitude > 1) moveDir.Normalize();
		
		moveDir *= moveSpeed;
		
		velocity.x = moveDir.x;
		velocity.z = moveDir.z;
		
		velocity.y += -gravity*Time.fixedDeltaTime*timeScale;
	
		//walking animation
		var planarVelocity = new Vector2(velocity.x,velocity.z).magnitude;
		
		animator.SetFloat("Speed",planarVelocity);
		
		//jumping!
		if(Input.GetButton("Jump") && CanJump()) {
			// grounded comes from the previous step's moves, so a jump starts only after the
			// controller has touched ground.
			velocity.y = jumpVel;
			animator.SetBool("Jumping",true);
		} else {
			if(CanJump()) animator.SetBool("Jumping",false);
		}
		
		var turn = Input.GetAxis("Mouse X");
		
		var r = transform.eulerAngles;
		r.y += turn*mouseTurnSpeed;
		
		transform.eulerAngles = r;
		
		Movement();
	}
	
	void LateUpdate() {

		//Look where you're moving
		var tDir = new Vector3(-velocity.x,0,-velocity.z);
		
		if(tDir.sqrMagnitude > 0) {
	
			body.LookAt(body.position+tDir);
		}
	}
	
	bool CanJump() {
	
		return grounded;
	}
	
	void Movement()
	{
		float timeScale = GameManager.Instance.timeScalar;
		
		Vector3 moveDist = velocity;
		moveDist.y = 0;
		
		moveDist *= Time.fixedDeltaTime*timeScale;
		
		Move(moveDist);
		
		Vector3 moveVert = new Vector3(0,velocity.y,0);
		
		Move(moveVert);
	}
	
	void Move(Vector3 moveDist)
	{	
		_cctrl.Move(moveDist);
		
		// Landing zeroes downward velocity so gravity does not build up while standing; the
		// vertical move runs last, so it decides grounded.
		if(_cctrl.isGrounded) {
			grounded = true;
			velocity.y = Mathf.Max(velocity.y,0);
		} else {
			grounded = false;
		}
	}
}
