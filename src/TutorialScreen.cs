/*
 * Pages through an ordered set of tutorial panels, showing one at a time. On the last page the
 * next button is hidden and the back button is shown. When the screen was opened through
 * FiredFromStart, leaving it also starts the game.
 */
using UnityEngine;

public class TutorialScreen : UIScreenManager.UIScreen 
{
    [SerializeField] GameObject[] tutorialPages;
    [SerializeField] GameObject nextButton;
    [SerializeField] GameObject backButton;

    bool firedFromStart;
    int pageIndex;

    private void OnEnable()
    {
        for (int i = 0; i < tutorialPages.Length; ++i)
        {
            tutorialPages[i].SetActive(false);
        }
        // Starting at -1 lets the NextPage call below show page 0 through the same code as later
        // pages. With an empty array, NextPage does nothing.
        pageIndex = -1;
        NextPage();
    }

    public void FiredFromStart()
    {
        firedFromStart = true;
        Show();
    }

    public void NextPage()
    {
        // Example with three pages: index 1 advances to 2, which is the last page, so next is
        // hidden and back is shown. At index 2, further calls do nothing.
        bool hasNextPage = pageIndex < tutorialPages.Length - 1;
        if (hasNextPage)
        {
            if (pageIndex >= 0)
            {
                tutorialPages[pageIndex].SetActive(false);
            }

            ++pageIndex;
            tutorialPages[pageIndex].SetActive(true);

            hasNextPage = pageIndex < tutorialPages.Length - 1;
            nextButton.SetActive(hasNextPage);
            backButton.SetActive(!hasNextPage);
        }
    }

    public override void OnBack()
    {
        if (firedFromStart)
        {
            // The flag is cleared before starting, so later visits from elsewhere only go back.
            firedFromStart = false;
            ApplicationMain.Instance.StartGame();
        }
        
        // base.OnBack runs in both cases, after StartGame when the screen was fired from start.
        base.OnBack();
    }
}
