using UnityEngine;

public class CollectGemAnim : MonoBehaviour
{
	public Animation collectGemAnim;
	public UILabel txtNumber;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Hides itself as soon as the clip stops, so the pop-up only lives while animating.
        if (collectGemAnim.isPlaying == false)
            gameObject.SetActive(false);
	}

    /// <summary>
    /// Sets the count before activating so the first visible frame already shows it.
    /// </summary>
    public void Play(int num)
    {
        txtNumber.text = num.ToString();
        gameObject.SetActive(true);
        collectGemAnim.Play();
    }
}
