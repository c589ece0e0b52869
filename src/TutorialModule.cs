/*
 * Shows one page of a multi-page tutorial at a time, paging forward by _index; IsLast reports the
 * final page, and an empty page array counts as last.
 */
using UnityEngine;

public class TutorialModule : MonoBehaviour
{
    public GameObject[] _pages;
    /// <summary>
    /// Nothing here resets it, so reopening a module resumes at the page it last reached.
    /// </summary>
    public int _index;

    void OnEnable()
    {
        CloseAll();
    }
    public void CloseAll()
    {
        for (int i = 0; i < _pages.Length; i++)
        {
            _pages[i].SetActive(false);
        }
    }
    public void OnOpen()
    {
        CloseAll();
        _pages[_index].SetActive(true);
    }
    public void OnClose()
    {
        CloseAll();
        gameObject.SetActive(false);
    }
    public void GoToNext()
    {
        if (IsLast())
        {
            return;
        }

        CloseAll();
        _index++;
        _pages[_index].SetActive(true);
    }
    public bool IsLast()
    {
        if (_index >= _pages.Length - 1)
        {
            return true;
        }

        return false;
    }

}
