/*
 * Shows a two-page tutorial overlay while the Tutorial PlayerPrefs key is 0, and hides it for good
 * after the second tap.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {

    public Image TutorialImg;
    public Sprite Tutorial_1;
    public Sprite Tutorial_2;
    int CurPage;

	// Use this for initialization
	void Awake () {
        if (PlayerPrefs.GetInt("Tutorial", 0) == 0) {
            TutorialImg.enabled = true;
            TutorialImg.sprite = Tutorial_1;
            // Grows the first page from zero to full size in about half a second.
            StartCoroutine("ScaleTutorial");
        } else {
            this.gameObject.SetActive(false);
        }
	}

    public void TutorialTap() {
        // The first tap turns to page two; the second tap hides the overlay and sets the key to 1,
        // so Awake skips the tutorial on later loads.
        if (CurPage == 0) {
            TutorialImg.sprite = Tutorial_2;
            CurPage++;
        } else {
            this.gameObject.SetActive(false);
            CurPage++;
            PlayerPrefs.SetInt("Tutorial", 1);
        }
    }

    IEnumerator ScaleTutorial() {
        float t = 0;
        while (t < 1) {
            // t is raised before it is eased, so the final frame uses a t of at least 1, which the
            // clamp turns into a scale of exactly 1.
            t += Time.deltaTime*2;
            float Val = easeInOutQuad(0, 1, t);
            TutorialImg.GetComponent<RectTransform>().localScale = new Vector3(Val, Val, 1);
            yield return null;
        }
    }

    float easeInOutQuad(float value1, float value2, float t) {
        t = (t < 0) ? 0 : t;
        t = (t > 1) ? 1 : t;
        if (t < .5f) return value1 + (value2 - value1) * 2 * t * t;
        return value1 + (value2 - value1) * (-1 + (4 - 2 * t) * t);
    }
}
