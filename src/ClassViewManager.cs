/*
 * Fills the rank progress screen from Stars: current stars, the rank's maximum, the remaining gap,
 * and a bar sized to the completion percent. It shows either the XP panel or the max-rank panel,
 * depending on whether the player has reached the last rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClassViewManager : MonoBehaviour
{
    public static ClassViewManager instance;

    public GameObject screen;

    public Text minText;
    public Text maxText;
    public Text fillText;
    public Text emptyText;
    public RectTransform fillBar;

    public GameObject xpView;

    public GameObject maxRankView;

    public BarView barView;

    private void Awake()
    {
        instance = this;
    }

    public void show()
    {
        screen.SetActive(true);
        Rank rank = Stars.instance.getRank();
        minText.text = "0";
        maxText.text = rank.maxStars.ToString();
        fillText.text = Stars.instance.stars.ToString();
        emptyText.text = (rank.maxStars - Stars.instance.stars).ToString();
        Vector3 size = fillBar.parent.GetComponent<RectTransform>().rect.size;
        // The width is the percent times the parent's width; for example, 0.4 of a parent 500 wide
        // gives 200.
        fillBar.GetComponent<LayoutElement>().preferredWidth = Stars.instance.getPercent() * size.x;

        barView.Build(Stars.instance.getPercent());

        // The two panels are exclusive; the last rank's index is ranks.Length - 1.
        xpView.SetActive(Stars.instance.rank < Stars.instance.ranks.Length - 1);
        maxRankView.SetActive(Stars.instance.rank >= Stars.instance.ranks.Length - 1);
    }

    public void hide()
    {
        screen.SetActive(false);
    }
}
