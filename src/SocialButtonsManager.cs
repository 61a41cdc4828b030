/*
 * Toggles between a row of social buttons and a set of menus, keeping the buttons hidden while a
 * menu is open. show and hide swap one menu against the buttons, OnEnable resets to all menus
 * closed, and Update brings the buttons back once no menu is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialButtonsManager : MonoBehaviour
{

    public GameObject buttons;
    public GameObject[] menus;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {


        if (!buttons.activeSelf)
        {

            bool activeMenu = false;


            for (int i = 0; i < menus.Length; i++)
            {
                // The loop does not stop at the first active menu; the result is true if any menu
                // is active.
                activeMenu = activeMenu || menus[i].activeSelf;
            }

            if (!activeMenu)
            {
                buttons.SetActive(true);

            }


        }

    }

    private void OnEnable()
    {
        for(int i = 0; i < menus.Length; i++)
        {
            menus[i].SetActive(false);
        }

        buttons.SetActive(true);


    }

    public void show(int i)
    {

        menus[i].SetActive(true);
        buttons.SetActive(false);


    }

    public void hide(int i)
    {
        menus[i].SetActive(false);
        buttons.SetActive(true);
    }

}
