/*
 * Mirrors another object every physics step: its world position, its scale (the target's world or
 * local scale, written as this object's local scale) and its visibility.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnUpdateFX_CopyState : MonoBehaviour {

    public GameObject _target;
    public bool _copyActive = true, _copyScale = true, _copyPosition = true, _useGlobal = true;

    void Copy() {
        if (_copyActive)
            SetActive(_target.activeSelf);

        if (_copyPosition)
            transform.position = _target.transform.position;

        if (_copyScale) {
            if (_useGlobal)
                transform.localScale = _target.transform.lossyScale;
            else
                transform.localScale = _target.transform.localScale;
        }
    }

    void FixedUpdate() {
        Copy();
    }

    /// <summary>
    /// Toggles only this object's Image and Text instead of deactivating it, so FixedUpdate keeps
    /// running and can show it again.
    /// </summary>
    void SetActive(bool _active) {
        Image _image = GetComponent<Image>();
        if (_image != null)
            _image.enabled = _active;

        Text _text = GetComponent<Text>();
        if (_text != null)
            _text.enabled = _active;
    }
}
