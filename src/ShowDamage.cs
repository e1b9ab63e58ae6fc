/*
 * Spawns floating damage numbers at hit points. Each number is a clone of a sample label whose
 * position, rotation and alpha tweens are restarted with randomised targets. The clone is
 * destroyed after its animation has finished.
 */
using System;
using UnityEngine;

public class ShowDamage : MonoBehaviour {

	[SerializeField]
	private UILabel sampleLabel;

	[SerializeField]
	private Vector2 moveAmount;

	[SerializeField]
	private float rotateMin, rotateMax;

	[SerializeField]
	private float duration;

	[SerializeField]
	private Camera gameMainCamera;

	public void OnTakeDamage(float damage, bool isHeadshot, Vector3 worldPosition) {
		Vector2 position = gameMainCamera.WorldToScreenPoint(worldPosition);
		// Screen points start at the bottom-left corner. Subtracting half the screen size centres
		// them, so (1200, 700) on a 1920×1080 screen becomes (240, 160).
		position -= new Vector2(Screen.width / 2, Screen.height / 2);
		Show(Mathf.RoundToInt(damage), isHeadshot, position);
	}

	private void Show(int damage, bool isCritical, Vector2 position) {
		UILabel label = Instantiate(sampleLabel, this.transform);
		label.fontSize = isCritical ? 50 : 30;
		// Appends the number to the sample's existing text.
		label.text = label.text + damage;
		label.color = isCritical ? Color.yellow : Color.white;
		label.transform.localPosition = position;

		TweenPosition tweenPosition = label.GetComponent<TweenPosition>();
		tweenPosition.from = position;
		// Horizontal drift is a random value between -x and x, while vertical rise is fixed. The
		// move takes 75% of the duration.
		tweenPosition.to = position + new Vector2(UnityEngine.Random.Range(moveAmount.x, -moveAmount.x), moveAmount.y);
		tweenPosition.duration = duration * 0.75f;
		tweenPosition.ResetToBeginning();
		tweenPosition.PlayForward();

		TweenRotation tweenRotation = label.GetComponent<TweenRotation>();
		tweenRotation.from = Vector3.zero;
		tweenRotation.to = new Vector3(0, 0, UnityEngine.Random.Range(rotateMin, rotateMax));
		tweenRotation.duration = duration;
		tweenRotation.ResetToBeginning();
		tweenRotation.PlayForward();

		TweenAlpha tweenAlpha = label.GetComponent<TweenAlpha>();
		tweenAlpha.duration = duration;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		// Destroys the label at 125% of the duration, after every tween has ended.
		Destroy(label.gameObject, duration * 1.25f);
	}

}
