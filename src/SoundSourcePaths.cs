/*
 * Collects sound clip paths as strings, each made by joining the shared PATH prefix to a clip
 * name. Nearly every entry is a compile-time constant, so callers get the finished text, such as
 * "Sound/Cave" for CAVE_BGM. RESEARCH_FAIL and RESEARCH_APPEAR are properties instead, and they
 * pick one of two clip names at random on every read.
 */
using UnityEngine;

public static class SoundSourcePaths
{
    /// <경로>
    public const string PATH = "Sound/";

    /// <백그라운드 음악>
    public const string OPENING_BGM = PATH + "carnival-of-magic-version-a-60secs";
    /// <summary>
    /// Each name is joined as is, spaces and symbols included, so "300 logo" gives "Sound/300
    /// logo"; nothing trims or escapes the text.
    /// </summary>
    public const string OPENING_TITLE_LOGO = PATH + "300 logo";
    public const string BASECAMP_BGM = PATH + "Nature_Forest";
    public const string PALACE_BGM = PATH + "royal waltz - loop";
    /// <summary>
    /// Six constants give the same path, "Sound/Level Up 1": this one,
    /// PALACE_FORTUNETELLING_FINISH, RESEARCH_SUCCESS, BUY_SOMETHING, COMPLETE_ACH and
    /// EXPAND_TOTEM_SLOT. To give one of them its own sound, edit only that constant. PLAYER_LV_UP
    /// and APPEAR_RARE_CAT use the different names "Level Up" and "Level Up 2".
    /// </summary>
    public const string PALACE_LEARN_AT_COLLEGE = PATH + "Level Up 1";
    public const string PALACE_FORTUNETELLING_START = PATH + "Magic_Appear03";
    public const string PALACE_FORTUNETELLING_FINISH = PATH + "Level Up 1";
    public const string WORLDMAP_MOVING = PATH + "The Happy Rabbit";
    public const string CAVE_BGM = PATH + "Cave";

    /// <미니 게임>
    public const string MINIGAME_BGM = PATH + "wacky-races-loop01";

    /// 왼쪽 오른쪽 미니게임 전용 사운드
    public const string MINIGAME_CORRECT = PATH + "Successful";
    public const string MINIGAME_WRONG = PATH + "CartoonBoingHit";
    public const string MINIGAME_COUNTDOWN_ING = PATH + "Coin05";
    public const string MINIGAME_COUNTDOWN_LAST = PATH + "Coin08";
    public const string MINIGAME_COUNTDOWN_TICTAK = PATH + "TicTacBombLoop02";
    public const string MINIGAME_LEFTRIGHT_NEW_CAT = PATH + "CatSound1_1";

    /// 고양이 확률 상자 미니게임 전용 사운드
    public const string MINIGAME_SAMECAT_CLICK_BOX = PATH + "DropBook01 - Mono";

    /// 같은 고양이 찾기 미니게임 전용 사운드
    public const string MINIGAME_CAT2048_MOVE = PATH + "DropBook01 - Mono";

    /// <캣닙>
    public const string CATNIP_DEPLOY_FLOWERPOT = PATH + "DropBook01 - Mono";
    /// <summary>
    /// "DropBook01 - Mono" is shared by MINIGAME_SAMECAT_CLICK_BOX, MINIGAME_CAT2048_MOVE,
    /// CATNIP_DEPLOY_FLOWERPOT and DEPLOY_SOMETHING.
    /// </summary>
    public const string CATNIP_PLANT_SEED = PATH + "Pumpkin Seeds Scoop";
    public const string CATNIP_WATERING = PATH + "DropFluidPWMB11 - Mono";
    public const string CATNIP_FERTILIZING = PATH + "DropBook08 - Mono";
    public const string CATNIP_REWARD_ANI = PATH + "boing";
    public const string CATNIP_TADA = PATH + "Ta-Da - Chimes";
    public const string CATNIP_TAKE_REWARD = PATH + "Pickup&Clicks25 - Mono";

    /// <포획>
    public const string RESEARCH_BGM = PATH + "Mr Hip Jazz Cat";
    public const string RESEARCH_HIT = PATH + "Attack";
    public const string RESEARCH_MISS = PATH + "Miss";
    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so Random.Range(0, 2) returns 0 or 1,
    /// and each clip is picked about half the time. As a property it cannot stand where a constant
    /// is required, such as a switch case. Two reads may also give different paths, so read it once
    /// if the same clip is needed twice.
    /// </summary>
    public static string RESEARCH_FAIL
    {
        get
        {
            return PATH + ((Random.Range(0, 2) == 0) ? "CatSound9_1" : "CatSound9_5");
        }
    }
    /// <summary>
    /// This works like RESEARCH_FAIL with its own pair of clips; its first choice, "CatSound1_1",
    /// is also the fixed clip of MINIGAME_LEFTRIGHT_NEW_CAT.
    /// </summary>
    public static string RESEARCH_APPEAR
    {
        get
        {
            return PATH + ((Random.Range(0, 2) == 0) ? "CatSound1_1" : "CatSound1_4");
        }
    }
    public const string RESEARCH_SUCCESS = PATH + "Level Up 1";

    /// <플레이어 레벨업>
    public const string PLAYER_LV_UP = PATH + "Level Up";

    /// <스크린 샷>
    public const string CAPTURE_SCREENSHOT = PATH + "Camera Shutter";

    /// <レアネコ 출현>
    public const string APPEAR_RARE_CAT = PATH + "Level Up 2";

    /// <털 획득 시>
    public const string TAKE_FUR = PATH + "Pickup&Clicks25 - Mono";

    /// <UI Sounds>
    public const string UI_OPEN = PATH + "Pop02";
    public const string UI_POPUP = PATH + "Correct Double Ding";
    public const string UI_CLOSE = PATH + "PetLeavingEgg02";
    public const string UI_CHANGE_TAB = PATH + "DropScroll09 - Mono";

    /// <ETC>
    public const string REWARD_ARRIVAL = PATH + "Coin08";
    public const string BUY_SOMETHING = PATH + "Level Up 1";
    public const string DEPLOY_SOMETHING = PATH + "DropBook01 - Mono";
    public const string QUEST_COMPLETE = PATH + "Tiny Chime Shine 06";
    public const string COMPLETE_ACH = PATH + "Level Up 1";
    public const string EXPAND_TOTEM_SLOT = PATH + "Level Up 1";
    public const string BOSS_MATRYOSHKA_BREAK = PATH + "vase break";
    public const string BOSS_NINJA_BUNSHIN_MAGIC = PATH + "Cartoon Grow 07";
    public const string BOSS_MOLE_APPEAR_DISAPPEAR = PATH + "Crispy Glitch Transition 03";
    public const string BOSS_CATROBOT_LAUNCH = PATH + "Rocket Launch";
    public const string BOSS_TIGER_LAUGH = PATH + "meow";
    public const string BOSS_TRAIN_CHUG = PATH + "Train";
    public const string BOSS_SLIME_SPLIT = PATH + "Mud Squish 1";
    public const string BOSS_OPERA_TADA = PATH + "Ta-Da - Piano";
    public const string BOSS_THIEF_THINGS = PATH + "16447 magic gold tresure ding";
    public const string BOSS_EXORCIST_SOUL = PATH + "dark bell";

}
