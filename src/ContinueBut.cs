/*
 * Each time the object is enabled, the slider moves from 0 to -238 over about eight seconds. Then,
 * if no crash occurred, the object starts Conveyor.RemoveWhite by name and hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class ContinueBut : MonoBehaviour {
 public RectTransform Slider;
    private void OnEnable()
    {
        StartCoroutine(SliderStart());

    }

    public IEnumerator SliderStart()
    {
        Slider.anchoredPosition = new Vector2(0f, 0f);
        float t = 0;
        while (t < 1)
        {
            Slider.anchoredPosition = new Vector2(-238f*t, 0f);
            // Dividing by eight makes t take roughly eight seconds to reach 1.
            t += Time.deltaTime / 8f;
            yield return null;
        }

        if(!Conveyor.CakesCrashed)
         GameObject.Find("/Conveyor_group/Conveyor").GetComponent<Conveyor>().StartCoroutine("RemoveWhite");
        gameObject.SetActive(false);
    }
  
}
