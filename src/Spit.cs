/*
 * Turns a spitter toward the player within _detectionDistance and sets Aimed once within 30
 * degrees. Shot fires a SpitBullet from its mouth.
 */
using UnityEngine;

public class Spit : MonoBehaviour
{
	[SerializeField] private GameObject _mouth;
	[SerializeField] private GameObject _bullet;
    [SerializeField] private float _detectionDistance;
    [SerializeField] private float _rotateSpeed;

    private Transform _player;
    private Animator _animator;

    private void Start()
    {
	    _player = MobZone.Player;
	    _animator = GetComponent<Animator>();
    }

    private void Update()
    {
	    if (Vector3.Distance(transform.position, _player.position) < _detectionDistance)
	    {
		    _mouth.SetActive(true);
		    var rotation = Quaternion.LookRotation(_player.position - transform.position);
		    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, _rotateSpeed * Time.deltaTime);
		    // Slerp covers only a share of the remaining angle per frame, so Aimed can turn on
		    // well before the spitter faces the player exactly.
		    if (Quaternion.Angle(transform.rotation, rotation) < 30)
		    {
			    _animator.SetBool("Aimed", true);
		    }
		    else
		    {
			    _animator.SetBool("Aimed", false);
		    }
	    }
	    else
	    {
		    _animator.SetBool("Aimed", false);
		    _mouth.SetActive(false);
	    }
    }

    public void Shot()
    {
	    var bullet = Instantiate(_bullet);
	    var rb = bullet.GetComponent<Rigidbody>();
	    rb.position = _mouth.transform.position;
	    rb.rotation = transform.rotation;
	    // The bullet is placed through its rigidbody first, because Initialization reads
	    // _rb.position as the launch point.
	    bullet.GetComponent<SpitBullet>().Initialization();
    }
}
