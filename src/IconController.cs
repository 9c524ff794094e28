/*
 * Drives one grid tile: it picks the tile's sprite from its value, animates moves while holding
 * GameState's blocking count, and accumulates points. Awake creates the explosion and
 * floating-points objects offscreen ahead of time. When the tile dies, it plays them at
 * ExplosionPoint, adds the points to the score, raises OnRemoveMe and parks the tile offscreen.
 */
using UnityEngine;
using System.Collections;

public class IconController : MonoBehaviour {

	public delegate void OnRemoveMeEvent(IconController icon);
	public event OnRemoveMeEvent		OnRemoveMe;

	public int gridX;
	public int gridY;

	public int points;

	private int	_value = -1;

	[RequiredField]
	public GameObject	Explosion;
	[RequiredField]
	public Transform	ExplosionPoint;

	[RequiredField]
	public FloatingPointsController		Points;
	private FloatingPointsController	floatingPoints;

	private GameObject					explosionInstance;

	public int value {
		get {
			return _value;
		}
		set {
			_value = value;
			// Values are 1-based: value 1 selects Icons[0], so value must lie between 1 and the
			// sprite count.
			this.GetComponent<SpriteRenderer> ().sprite = Singleton<IconSprites>.Instance.Icons [value - 1];
		}
	}

	void Awake() {
		floatingPoints = Instantiate (Points, offscreen, Quaternion.identity);
		explosionInstance = Instantiate (Explosion, offscreen, Quaternion.identity);

		// Play followed by Pause leaves the particle system started but frozen until
		// DoDestroyActions plays it.
		explosionInstance.GetComponent<ParticleSystem> ().Play ();
		explosionInstance.GetComponent<ParticleSystem> ().Pause ();
	}

	public int basePoints = 10;
	private Vector2	offscreen = new Vector2 (400, 400);
	public IEnumerator MoveTo(Vector2 loc, float duration) {
		// Paired with RemoveBlocking at the end, so input stays locked until the tile has landed.
		Singleton<GameState>.Instance.AddBlocking ();
		float elapsedTime = 0;
		Vector2 startingPos = transform.position;
		
		while (elapsedTime < duration)
		{
			// The fraction is elapsed/duration; for example, 0.1 s into a 0.4 s move places the
			// tile a quarter of the way, and the assignment after the loop snaps it exactly onto
			// loc.
			transform.position = Vector2.Lerp (startingPos, loc, (elapsedTime / duration));
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		transform.position = loc;
		Singleton<GameState>.Instance.RemoveBlocking ();
	}
	
	public void addPoints(float multiplier) {
		// For example, a multiplier of 1.5 with basePoints 10 adds 15, and fractional results
		// round to the nearest int.
		points += Mathf.RoundToInt(multiplier * basePoints);
	}

	private bool _die = false;
	public void die() {
		// The flag makes repeated die calls start the destroy sequence only once.
		if(!_die) {
			_die = true;
			StartCoroutine(DoDestroyActions());
		}
	}

	private IEnumerator DoDestroyActions() {
		yield return new WaitForEndOfFrame();

		explosionInstance.GetComponent<DestroyAfterSeconds> ().enabled = true;

		explosionInstance.transform.position = this.ExplosionPoint.position;
		explosionInstance.GetComponent<ParticleSystem> ().Play(true);

		Singleton<GameState>.Instance.gameScore += this.points;
		OnRemoveMe(this);

		floatingPoints.setScale(transform.localScale);
		floatingPoints.transform.position = this.ExplosionPoint.position;
		floatingPoints.displayText = this.points.ToString();
		floatingPoints.GetComponent<Animator>().enabled = true;
		floatingPoints.GetComponent<Animator>().Play("Floaty");

		transform.position = offscreen;
	}

}
