using UnityEngine;
using UnityEngine.UI;

//Full-screen image fading the scene in and out
public class Fading : MonoBehaviour
{
	public RawImage fadeImage;
	public float fadeSpeed = 0.8f;

	private float alpha = 1.0f;
	// -1 fades to clear, 1 to opaque
	private int fadeDir = -1;

	void Update ()
	{
		alpha = Mathf.Clamp (alpha + fadeDir * fadeSpeed * Time.deltaTime, 0, 1);
		Color color = fadeImage.color;
		color.a = alpha;
		fadeImage.color = color;
	}

	// Returns the seconds the fade takes.
	public float BeginFade (int direction)
	{
		fadeDir = direction;
		return 1 / fadeSpeed;
	}
}
