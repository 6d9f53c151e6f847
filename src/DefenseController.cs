using UnityEngine;

/// <summary>
/// The player's defense: each tap on the target counts as a hit, scored by its distance from the
/// target's centre. Four hits complete the defense; a tap off the target fails it.
/// </summary>
public class DefenseController : MonoBehaviour {

	const int MAX_HITS = 4;

	// Needs a BoxCollider2D; its rectangle is the area a hit counts in.
	public GameObject target;

	public float TotalDefenseBonus { get; private set; }

	private MatchControllerFunctions matchController;
	private int hits;
	private bool defenseEnded;

	void OnEnable () {
		TotalDefenseBonus = 0;
		hits = 0;
		defenseEnded = false;
		matchController = FindObjectOfType<MatchControllerFunctions>();
		// The defense can also end by the turn timer; no tap counts after that.
		matchController.OnEndPlayerDefense += OnDefenseEnded;
	}

	void OnDisable () {
		if(matchController != null){
			matchController.OnEndPlayerDefense -= OnDefenseEnded;
		}
	}

	void Update () {
		if (defenseEnded || !Input.GetMouseButtonUp(0)) {
			return;
		}

		Vector3 clickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		RaycastHit2D hit = Physics2D.Raycast(clickPosition, Vector2.zero);

		if (hit.collider != null && hit.collider.gameObject == target) {
			hits++;
			TotalDefenseBonus += matchController.DefenseHit(DistanceFromCenter(clickPosition));
			if(hits >= MAX_HITS){
				matchController.DefenseEnded(true);
			}
		} else {
			matchController.DefenseEnded(false);
		}
	}

	/// <summary>
	/// 0 at the target's centre and 1 at its edge, measured against the half-size of its collider
	/// on each axis.
	/// </summary>
	float DistanceFromCenter(Vector3 position)
	{
		BoxCollider2D box = target.GetComponent<BoxCollider2D>();
		Vector3 center = target.transform.TransformPoint(box.offset);
		Vector3 scale = target.transform.lossyScale;
		float x = (position.x - center.x) / Mathf.Abs(box.size.x * scale.x / 2f);
		float y = (position.y - center.y) / Mathf.Abs(box.size.y * scale.y / 2f);
		return Mathf.Clamp01(Mathf.Sqrt(x * x + y * y));
	}

	void OnDefenseEnded (bool success) {
		defenseEnded = true;
	}
}
