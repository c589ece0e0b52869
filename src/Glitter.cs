/*
 * Makes a UI sparkle twinkle: after a random 0.5 to 2 s pause it takes a random colour from
 * _colours, grows to 0.2 scale and shrinks back over a second, then rests 1 to 2 s and repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Glitter : MonoBehaviour {

    public Color[] _colours;

    Image _render;

    Vector3 _maxSize = new Vector3(0.2f, 0.2f, 0.2f);

    private void OnEnable() {
        transform.localScale = Vector3.zero;
        _render = GetComponent<Image>();
        StartCoroutine(Anim_Glitter());
    }

    IEnumerator Anim_Glitter() {
        while (true) {
            float _d = Random.Range(0.5f, 2f);
            yield return new WaitForSeconds(_d);
            // _colours needs at least one entry; with none, index 0 is out of range.
            int _r = Random.Range(0, _colours.Length);
            _render.color = _colours[_r];
            iTween.ScaleTo(gameObject, iTween.Hash("scale", _maxSize, "time", 0.5f, "islocal", true));
            yield return new WaitForSeconds(0.5f);
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "islocal", true));
            yield return new WaitForSeconds(0.5f);
            float _t = Random.Range(1f, 2f);
            yield return new WaitForSeconds(_t);
        }
    }
}
