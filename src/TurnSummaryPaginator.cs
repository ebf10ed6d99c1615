using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splits each turn's message into pages shorter than charactersPerPage characters. Index 0 holds
/// an initial page, and navigation runs from index 1.
/// </summary>
public class TurnSummaryPaginator : MonoBehaviour
{
    public DataManager dataManager;
    public List<DataManager.Turn> turnData;
    public int turnIndex;
    public int currentPage;
    public int displayedPage;
    public int charactersPerPage;
    public List<Page> pages;
    public int preAllocateNumberOfPages = 60;
    public GameObject nextPageButton;
    public GameObject previousPageButton;

    public class Page {
        public int number;
        public string text;
        public int textLength;
    };
    
    void Awake() {
        initialize();
    }

    public void testPaginator() {
        print("pages.Count: " + pages.Count);
        print("logging turn and adding page...");
        dataManager.logTurn();
        addTurnAndPage();
        print("pages.Count" + pages.Count);
    }
    
    public void initialize() {
        if (dataManager != null)
        {
            turnData = dataManager.turnData;
        }
        initializePages();
    }
    
    public void testPrintPages() {
    }

    public Page writeToPage(Page page, string turnMessageLine)
    {
        page.text += turnMessageLine;
        page.textLength += turnMessageLine.Length;
        return page;
    }
    
    public void initializePages() {
        // The first page is numbered 1 and sits at index 0.
        int numberPage = 0 + 1;
        this.pages = new List<Page>(preAllocateNumberOfPages);
        Page firstPage = new Page();
        firstPage.number = numberPage;
        pages.Add(firstPage);
        currentPage = 0;
        displayedPage = 0;
    }

    public void hideButtonsOnFirst()
    {
        // With exactly two pages, the one summary page needs no navigation buttons.
        if (pages.Count == 2)
        {
            previousPageButton.SetActive(false);
            nextPageButton.SetActive(false);
        }
        else
        {
            previousPageButton.SetActive(true);
            nextPageButton.SetActive(false);
        }
    }

    public void displayPreviousPage()
    {
        int currentPageNumber = displayedPage;
        // Never moves below index 1, so the initial page is never shown.
        if (currentPageNumber - 1 > 0)
        {
            displayedPage--;
        }
        else
        {
            return;
        }
        
        Page pageToDisplay = pages[displayedPage];
        dataManager.uiManager.updateTurnSummaryText(pageToDisplay.text);

        if (displayedPage - 1 == 0)
        {
            previousPageButton.SetActive(false);
        }
        if (displayedPage + 1 < pages.Count)
        {
            nextPageButton.SetActive(true);
        }
    }

    public void displayNextPage()
    {
        int currentPageNumber = displayedPage;
        if (currentPageNumber + 1 < pages.Count)
        {
            displayedPage++;
        }
        else
        {
            return;
        }
        
        Page pageToDisplay = pages[displayedPage];
        dataManager.uiManager.updateTurnSummaryText(pageToDisplay.text);

        if (displayedPage + 1 == pages.Count)
        {
            nextPageButton.SetActive(false);
        }
        if (displayedPage - 1 > 0)
        {
            previousPageButton.SetActive(true);
        }
    }
    
    
    public void addTurnAndPage() {
        // Always increment index to get latest turn
        turnIndex++;
        // Create turn by appending additional text above
        Page currentPageObject;
        DataManager.Turn turn = turnData[turnIndex];
        
        if (turn.turnMessage == null || turn.turnMessage == "")
        {
            return;
        }
        currentPage++;
        displayedPage++;
        
        // Ensure the current page index is within bounds
        if (currentPage > pages.Count - 1)
        {   
            Page page = new Page();
            page.number = currentPage;
            pages.Add(page);
        }
        // Current page is at the end of the pages list each time we add a turn
        currentPageObject = pages[currentPage];
        
        // Turn summaries are dependent on size of font and size of text box, because
        // there is no automatic text overflow and pagination supplied in Unity UI
        // CharacterSize = 25 , TextBoxSize = 760 x 170 , charactersPerLine = 60 , charactersPerPage = 420
        // Here we will read the turn message and split it at new line separators
        // As long as we have not exceeded char capacity for a page, keep the current
        // page object instance, appending new text.
        // When we run out of room a new page is made
        foreach (string turnMessageLine in turn.turnMessage.Split('\n')) {
            // The +1 counts the added newline. For example, with charactersPerPage 420, a page at
            // 400 characters and a 19-character line gives 400 + 1 + 19 = 420, which is not under
            // 420, so a new page starts.
            if (currentPageObject.textLength + 1 + turnMessageLine.Length < charactersPerPage) {
                currentPageObject = writeToPage(currentPageObject, turnMessageLine + "\n");
            } else {
                // Create a new page and write to it         
                currentPage++;
                displayedPage++;
                // Create a new page and move to the current page object
                currentPageObject = new Page();
                currentPageObject.number = currentPage;
                pages.Add(currentPageObject);
                // Ensure that issue is not a case where the line is longer than page space - I.E., when it hasn't been handled yet
                if (turnMessageLine.Length + 1 < charactersPerPage) {
                    currentPageObject = writeToPage(currentPageObject, turnMessageLine + "\n");
                }
            }
        }

        hideButtonsOnFirst();
        // Update UI Text with any changes each time we write a turn message
        dataManager.uiManager.updateTurnSummaryText(currentPageObject.text);

    }
}
