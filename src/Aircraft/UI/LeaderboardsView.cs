/*
 * A dialog that hides the main menu while open and lays out PageSize reusable rows. It fills them
 * from Leaderboarder.Scores and fills a separate row with the local player's rank and score. The
 * arrows ask Leaderboarder to shift a page and show a loading indicator. The rows refresh and the
 * indicator clears when OnScoresUpdatedSignal fires. Closing shows the menu again and reloads
 * scores.
 */
using UnityEngine;

namespace Aircraft.UI
{
    public class LeaderboardsView : DialogBase
    {
        [SerializeField] protected GameObject LoadingHolder;

        [SerializeField] protected GameObject NotAvailableHolder;

        [SerializeField] protected LeaderSlot SlotSample;

        [SerializeField] protected GameObject ArrUp;

        [SerializeField] protected GameObject ArrDown;

        [SerializeField] protected LeaderSlot PlayerSlot;

        [SerializeField] protected UIGrid Grid;

        [SerializeField] protected int PageSize = 8;

        protected LeaderSlot[] Slots;

        private bool _isLoading;
        private MainMenuPanelView _mainMenu;

        private void Start()
        {
            _mainMenu = FindObjectOfType<MainMenuPanelView>();
            _mainMenu.Hide();

            var scores = Leaderboarder.Instance.Scores;
            // With no scores, no rows are created and no update listener is added; only the
            // not-available notice shows.
            if (scores == null || scores.Length < 1)
            {
                PlayerSlot.gameObject.SetActive(false);
                NotAvailableHolder.SetActive(true);
                ArrUp.SetActive(false);
                ArrDown.SetActive(false);
                Debug.LogErrorFormat("Scores are null");
                return;
            }

            CreateSlots();
            RefresSlots();
            InitPlayer();

            Leaderboarder.Instance.OnScoresUpdatedSignal.AddListener(RefresSlots);
        }

        private void InitPlayer()
        {
            var localUser = Leaderboarder.Instance.LocalUser;
            // The player row shows the score from UserPrefs, not the score from the leaderboard
            // entry.
            PlayerSlot.Refresh(localUser.Rank, localUser.Name, UserPrefs.Instance.Score, true);
        }

        private void OnDestroy()
        {
            Leaderboarder.Instance.OnScoresUpdatedSignal.RemoveListener(RefresSlots);
        }

        private void RefresSlots()
        {
            var scores = Leaderboarder.Instance.Scores;
            var localUserId = Leaderboarder.Instance.LocalUser.Id;

            // Rows past the end of the returned scores, or holding null entries, are hidden; with
            // 5 scores and 8 rows, rows 5 to 7 are hidden.
            for (var currSlot = 0; currSlot < Slots.Length; currSlot++)
            {
                var slot = Slots[currSlot];

                if (scores.Length <= currSlot)
                {
                    slot.SetVisible(false);
                    continue;
                }

                var data = scores[currSlot];
                var slotIsVisible = data != null;

                slot.SetVisible(slotIsVisible);
                if (!slotIsVisible)
                    continue;

                var isLocalUser = localUserId == data.Id;
                slot.Refresh(data.Rank, data.Name, data.Score, isLocalUser);
            }

            // Ending the loading state here is what lets Shift accept the next page request.
            SetLoadingVisible(false);
        }

        private void CreateSlots()
        {
            Slots = new LeaderSlot[PageSize];

            for (var i = 0; i < PageSize; i++)
            {
                Slots[i] = NGUITools.AddChild(Grid.gameObject, SlotSample.gameObject)
                                    .GetComponent<LeaderSlot>();
                // Even-indexed rows (0, 2, 4, 6) get a background, which gives a striped list.
                Slots[i].Initialize(i % 2 == 0);
            }
            Grid.Reposition();
        }

        private void Shift(int step)
        {
            // While a page is loading, arrow clicks are ignored, so requests don't pile up.
            if (_isLoading)
                return;
            // A step toward a page that Leaderboarder doesn't have is ignored.
            if (step > 0 ? !Leaderboarder.Instance.HasNextPage() : !Leaderboarder.Instance.HasPrevPage())
                return;

            Leaderboarder.Instance.ShiftPage(step);
            SetLoadingVisible(true);
        }

        private void SetLoadingVisible(bool b)
        {
            _isLoading = b;
            LoadingHolder.SetActive(b);
        }

        public void OnArrowUpClick()
        {
            // Pages move by PageSize entries; Shift ignores a step past the first or last page.
            Shift(-PageSize);
        }

        public void OnArrowDownClick()
        {
            Shift(PageSize);
        }

        public override void Close()
        {
            base.Close();
            SoundPlayer.PlayButtonSound();
            _mainMenu.Show();
            // Scores are reloaded on close so the next opening reads fresh data.
            Leaderboarder.Instance.LoadScores();
        }
    }
}
