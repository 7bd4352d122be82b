/*
 * Shows one leaderboard row with rank, name and score. Rank 1 and ranks up to 5 each get their own
 * color and font size on all three labels. A VIP icon appears on the local player's row when VIP
 * is active.
 */
using UnityEngine;

namespace Aircraft.UI
{
    public class LeaderSlot : MonoBehaviour
    {
        [SerializeField] protected UILabel IdxLabel;

        [SerializeField] protected UILabel NameLabel;

        [SerializeField] protected UILabel ScoreLabel;

        [SerializeField] protected GameObject Background;

        [SerializeField] protected GameObject VipIcon;

        [SerializeField] protected Color PremiumColor;

        [SerializeField] protected Color FirstFiveColor;

        [SerializeField] protected Color UsualColor;

        [SerializeField] protected int PremiumFontSize = 46;

        [SerializeField] protected int FirstFiveFontSize = 46;

        [SerializeField] protected int UsualFontSize = 44;

        public void Initialize(bool backVisible)
        {
            gameObject.SetActive(true);
            // The caller chooses the background, so rows can alternate.
            Background.SetActive(backVisible);
        }

        public void MarkVip()
        {
            VipIcon.SetActive(true);
        }

        public void Refresh(int rank, string playerName, long score, bool isLocal)
        {
            IdxLabel.text = rank.ToString();
            NameLabel.text = playerName;
            ScoreLabel.text = score.ToString();

            var color = UsualColor;
            var size = UsualFontSize;

            // Rank 1 gets the premium style, any other rank of 5 or less gets the first-five
            // style, and ranks above 5 keep the usual style.
            if (rank == 1)
            {
                color = PremiumColor;
                size = PremiumFontSize;
            }
            else if (rank <= 5)
            {
                color = FirstFiveColor;
                size = FirstFiveFontSize;
            }

            IdxLabel.fontSize = ScoreLabel.fontSize = NameLabel.fontSize = size;
            IdxLabel.color = ScoreLabel.color = NameLabel.color = color;

            // This also hides the icon on non-local rows, so a row reused for another player drops
            // an icon shown earlier.
            VipIcon.SetActive(isLocal && UserPrefs.Instance.VipActive);
        }

        public void SetVisible(bool isVisible)
        {
            // Only the labels are toggled; the background stays as Initialize set it.
            IdxLabel.gameObject.SetActive(isVisible);
            NameLabel.gameObject.SetActive(isVisible);
            ScoreLabel.gameObject.SetActive(isVisible);
        }
    }
}
