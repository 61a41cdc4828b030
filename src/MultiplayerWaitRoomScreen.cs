using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wait room of a PvP battle: finding an opponent, waiting for an invited one, then preparing.
/// </summary>
public class MultiplayerWaitRoomScreen : MonoBehaviour
{
    public GameObject findView;
    public GameObject waitingView;
    public GameObject prepareView;
    public Text opponentText;

    public void Find()
    {
        show(findView);
    }

    public void Waiting()
    {
        show(waitingView);
    }

    public void Prepare()
    {
        opponentText.text = MultiplayerBattleManager.instance.opponentName;
        show(prepareView);
    }

    void show(GameObject view)
    {
        findView.SetActive(view == findView);
        waitingView.SetActive(view == waitingView);
        prepareView.SetActive(view == prepareView);
    }
}
