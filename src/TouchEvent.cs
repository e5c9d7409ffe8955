using UnityEngine;
using System.Collections;

public class TouchEvent : MonoBehaviour {
	public UnityEngine.Events.UnityAction clickAction;

	private bool isLongTap;
	private float interval = 1.0f;

	/// <summary>
	/// Read on each pass, so a change applies from the next wait.
	/// </summary>
	public float Interval {
		set {
			this.interval = value;
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Tap(){
		this.isLongTap = true;
		// A loop still waiting from before a Cancel ends, so only one repeats the action.
		StopAllCoroutines();
		StartCoroutine(LongTap ());
	}

	public void Cancel(){
		this.isLongTap = false;
	}

	/// <summary>
	/// Runs the action once at once, then repeats every interval while held; after Cancel one more
	/// wait still finishes before the loop ends.
	/// </summary>
	private IEnumerator LongTap(){
		do {
			this.clickAction ();
			yield return new WaitForSeconds (this.interval);
		} while (this.isLongTap == true);
	}
}
