/*
 * Owns the mini game objects in a fixed-order array: slot 0 SameCat, 1 SameBox, 2 Puzzle2048, 3
 * Catnip. SetActiveFalse casts the kind straight to an index, so it relies on the enum values
 * following this order. StartGameKind initializes the chosen game. SameCat and SameBox then run a
 * three-second countdown coroutine before GameKind calls their StartGame, Puzzle2048 starts at
 * once, and Catnip is only initialized. GameKind also reveals the escape button, so escape appears
 * only once play begins.
 */
using System.Collections;
using UnityEngine;

public class MiniGames : MonoBehaviour
{
    public GameObject[] miniGames;

    private void Awake()
    {
        // Every game is centred and hidden on wake; LoadGame shows the chosen one later.
        for (int i = 0; i < miniGames.Length; i++)
        {
            miniGames[i].GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            miniGames[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns null for any other kind, including None.
    /// </summary>
    public MiniGame GetMiniGame(MiniGameKind kind)
    {
        switch(kind)
        {
            case MiniGameKind.SameCat:          return miniGames[0].transform.GetComponent<SameCat>();
            case MiniGameKind.SameBox:          return miniGames[1].transform.GetComponent<SameBox>();
            case MiniGameKind.Puzzle2048:       return miniGames[2].transform.GetComponent<Puzzle2048>();
            case MiniGameKind.Catnip:           return miniGames[3].transform.GetComponent<Catnip>();
        }
        return null;
    }

    public void AllActiveFalse()
    {
        for (int i = 0; i < miniGames.Length; i++)
            miniGames[i].SetActive(false);
    }

    /// <summary>
    /// Sets the slot to value; LoadGame and MiniGameUI.SetActiveCatnip pass true to show a game.
    /// </summary>
    public void SetActiveFalse(MiniGameKind name, bool value = false)
    {
        miniGames[(int)name].SetActive(value);
    }

    //start버튼을 눌렀을 때 처음 실행될 함수
    public void StartGameKind(MiniGameKind name)
    {
        switch (name)
        {
            //각각 미니게임 start()
            case MiniGameKind.SameCat:
                miniGames[0].transform.GetComponent<SameCat>().Init();
                // Init runs before the countdown, so the board is already set up while 3-2-1
                // plays.
                StartCoroutine( StartGameKindCoroutine(name) );
                break;
            case MiniGameKind.SameBox:
                miniGames[1].transform.GetComponent<SameBox>().Init();
                StartCoroutine( StartGameKindCoroutine(name) );
                break;
            case MiniGameKind.Puzzle2048:
                miniGames[2].transform.GetComponent<Puzzle2048>().Init();
                GameKind(name);
                break;
            case MiniGameKind.Catnip:
                miniGames[3].transform.GetComponent<Catnip>().Init();
                break;
            default:
                break;
        }
    }

    private void GameKind(MiniGameKind name)
    {
        switch (name)
        {
            //각각 미니게임 start()
            case MiniGameKind.SameCat:
                miniGames[0].transform.GetComponent<SameCat>().StartGame();
                // Only SameCat turns the timer on here; MiniGame.StartGame also activates it for
                // every game that calls the base method.
                MiniGameUI.inst.timer.gameObject.SetActive(true);
                break;
            case MiniGameKind.SameBox:
                miniGames[1].transform.GetComponent<SameBox>().StartGame();
                break;
            case MiniGameKind.Puzzle2048:
                miniGames[2].transform.GetComponent<Puzzle2048>().StartGame();
                break;
            default:
                break;
        }

        MiniGameUI.inst.esc.SetActive(true);
    }

    // 애니메이션 변경
    private IEnumerator StartGameKindCoroutine(MiniGameKind name)
    {
        MiniGameUI.inst.ready.gameObject.SetActive(true);
        MiniGameUI.inst.ready.text = "3";
        SoundManager.inst.Play2DSE("Sound/Coin05");
        MiniGameUI.inst.ready.GetComponent<Animator>().enabled = true;
        MiniGameUI.inst.ready.GetComponent<Animator>().SetTrigger("ready");
        // WaitForSeconds uses scaled time, so each step of the countdown follows Time.timeScale.
        yield return new WaitForSeconds(1f);


        MiniGameUI.inst.ready.text = "2";
        SoundManager.inst.Play2DSE("Sound/Coin05");
        MiniGameUI.inst.ready.GetComponent<Animator>().SetTrigger("ready");
        yield return new WaitForSeconds(1f);


        MiniGameUI.inst.ready.text = "1";
        SoundManager.inst.Play2DSE("Sound/Coin05");
        MiniGameUI.inst.ready.GetComponent<Animator>().SetTrigger("ready");
        yield return new WaitForSeconds(1f);

        MiniGameUI.inst.ready.text = "Start!!";
        SoundManager.inst.Play2DSE("Sound/Coin08");
        MiniGameUI.inst.ready.GetComponent<Animator>().SetTrigger("ready");
        // The animator is disabled and the label hidden in the same frame as the last trigger, so
        // the "Start!!" text is not kept on screen, and play begins right after.
        MiniGameUI.inst.ready.GetComponent<Animator>().enabled = false;

        MiniGameUI.inst.ready.gameObject.SetActive(false);
        GameKind(name);
    }
}
