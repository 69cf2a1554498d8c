using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one of its child pages at a time and keeps the history that Back walks.
/// </summary>
public class PageGroup : Page
{
    [SerializeField] private Page _startPage;

    private readonly List<Page> _history = new List<Page>();
    private Page _currentPage;

    public Page CurrentPage { get { return _currentPage; } }

    public int HistorySize { get { return _history.Count; } }

    private void Awake()
    {
        // The start page is shown on the group's first activation.
        ShowPage(_startPage);
    }

    /// <summary>
    /// Hides the current page, shows the new one, adds it to the history and shows this group.
    /// </summary>
    public void ShowPage(Page page)
    {
        gameObject.SetActive(true);
        if (_currentPage != null && _currentPage != page)
        {
            _currentPage.gameObject.SetActive(false);
        }
        _currentPage = page;
        _history.Add(page);
        page.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns to the previous page; at the root it does nothing.
    /// </summary>
    public void Back()
    {
        if (_history.Count < 2)
            return;

        _history.RemoveAt(_history.Count - 1);
        var previousPage = _history[_history.Count - 1];
        _history.RemoveAt(_history.Count - 1);
        ShowPage(previousPage);
    }

    /// <summary>
    /// The current page stays shown; the next page shown becomes the root.
    /// </summary>
    public void ClearHistory()
    {
        _history.Clear();
    }

    public void RestartFromPage(Page page)
    {
        ClearHistory();
        ShowPage(page);
    }

    public void RestartFromStartPage()
    {
        RestartFromPage(_startPage);
    }

    public void ShowGroupFromStart(PageGroup pageGroup)
    {
        ShowPage(pageGroup);
        pageGroup.RestartFromStartPage();
    }
}
