/*
 * Animates a vertical progress bar toward the current cascade count and plays one sound clip per
 * cascade step. Setting cascadeCount clamps it to MAXCASCADES. If the shown count lags and no
 * animation is running, it starts MatchCascadeBar, and it starts PlayQueuedSounds unless a queue
 * is already draining. _visibleCount is what the bar currently shows. _audioCount is the number of
 * clips the queue should reach, and it returns to zero when the queue finishes.
 */
using UnityEngine;
using System.Collections;

public class CascadeBarController : MonoBehaviour {
	public GameObject progressBar;
	private SpriteRenderer _progress;

	private long _cascadeCount = 0;
	private long _visibleCount = 0;
	private long _audioCount = 0;
	private bool _isUpdating = false;

	private const float TICKSPEED = 0.3f;
	public const long MAXCASCADES = 10;

	AudioSource audiosrc = null;
	float volume = 0.0f;

	/// <summary>
	/// Indexed by cascade count, so counts from 0 to MAXCASCADES reach the first eleven entries.
	/// </summary>
	private Color[] _displayColours = new Color[] {
		Color.white,
		new Color(249.0f/255.0f, 226.0f/255.0f, 202.0f/255.0f),
		new Color(244.0f/255.0f, 212.0f/255.0f, 187.0f/255.0f),
		new Color(214.0f/255.0f, 163.0f/255.0f, 84.0f/255.0f),
		new Color(167.0f/255.0f, 74.0f/255.0f, 90.0f/255.0f),
		new Color(134.0f/255.0f, 55.0f/255.0f, 44.0f/255.0f),
		new Color(172.0f/255.0f, 115.0f/255.0f, 95.0f/255.0f),
		new Color(203.0f/255.0f, 254.0f/255.0f, 254.0f/255.0f),
		new Color(169.0f/255.0f, 220.0f/255.0f, 254.0f/255.0f),
		Color.blue,
		Color.magenta,
		Color.red,
	};

	public long cascadeCount {
		get { return _cascadeCount; }
		set {
			_cascadeCount = value;
			if (_cascadeCount > MAXCASCADES) {
				_cascadeCount = MAXCASCADES;
			}
			// _isUpdating blocks a second MatchCascadeBar. The running one loops until it catches
			// up, so later changes are picked up there.
			if (_cascadeCount != _visibleCount && _isUpdating == false) {
				_isUpdating = true;
				StartCoroutine("MatchCascadeBar");
			}
			if (_cascadeCount > 0 && _cascadeCount > _audioCount) {
				if (_audioCount == 0) {
					_audioCount = _cascadeCount;
					StartCoroutine(PlayQueuedSounds());
				} else {
					// Score will be played at the next opportunity
					_audioCount = _cascadeCount;
				}
			}
		}
	}

	IEnumerator PlayQueuedSounds() {
		int index = 0;
		// Plays clips in order, one at a time, until index reaches _audioCount, which the setter
		// may raise mid-loop. Going from 2 to 4 while playing adds clips 2 and 3.
		while (index < _audioCount || audiosrc.isPlaying) {
			if (!audiosrc.isPlaying && index < _audioCount) {
				audiosrc.PlayOneShot(Singleton<Dings>.Instance.clips[index], volume);
				++index;
			}
			yield return new WaitForEndOfFrame();
		}
		_audioCount = 0;
	}
	
	IEnumerator PlayAllSounds() {
		int index = 0;
		while (index < Singleton<Dings>.Instance.clips.Count) {
			if (!audiosrc.isPlaying) {
				audiosrc.PlayOneShot(Singleton<Dings>.Instance.clips[index], volume);
				++index;
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	void Awake () {
		audiosrc = GetComponent<AudioSource>();
		// The stored value is divided by 3, so the default 3 gives volume 1.0 and 2 gives about
		// 0.67.
		volume = PlayerPrefs.GetInt("fx_volume", 3) / 3.0f;
	}

	// Use this for initialization
	void Start () {
		_progress = progressBar.GetComponent<SpriteRenderer>();
		Vector3 tmpHeight = progressBar.transform.localScale;
		// The bar starts at zero height, matching a _visibleCount of zero.
		tmpHeight.y = 0;
		progressBar.transform.localScale = tmpHeight;
		_progress.color = Color.white;
	}

	IEnumerator MatchCascadeBar() {
		while (_cascadeCount != _visibleCount) {
			float elapsedTime = 0;
			// Snapshot of the target, so a change during the 0.3 s tween starts another pass
			// afterwards instead of retargeting mid-way.
			long holder = _cascadeCount;
			Vector3 starting = progressBar.transform.localScale, target = progressBar.transform.localScale;

			// Height is the fraction of the maximum: 4 cascades gives y = 0.4.
			target.y = (float)holder / MAXCASCADES;

			while (elapsedTime < TICKSPEED) {
				progressBar.transform.localScale = Vector3.Lerp (starting, target, (elapsedTime / TICKSPEED));
				_progress.color = Color.Lerp(_displayColours[_visibleCount], _displayColours[holder], elapsedTime / TICKSPEED);
				// Update totals.
				elapsedTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			progressBar.transform.localScale = target;
			_progress.color = _displayColours[holder];
			_visibleCount = holder;
		}
		_isUpdating = false;
	}
}
