/*
 * Drives the menu scene. Awake loads saved data, opens one panel and unlocks level buttons, and
 * the click handlers start a mission or a free ride in the "Game" scene or page through groups of
 * line buttons.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {

    /// <summary>
    /// Static so it survives scene loads; the next menu Awake opens Upgrades and clears it.
    /// </summary>
    public static bool load_upgrade;

    public GameObject Start;
    public GameObject Mode;
    public GameObject Line;
    public GameObject Level;
    public GameObject Upgrades;
    public GameObject Loading;

    public LevelButton[] level_buttons;

    public GameObject warning;

    public string URL;

    

    static bool first_time_in_menu = true;

    public void Awake() {
        StaticData.Init();

        // Precedence is Upgrades if requested, then Start on the first visit in this app run, then
        // Line when the last choice was free ride (level 0), and Level otherwise.
        var o = load_upgrade ? Upgrades :
                first_time_in_menu ? Start:
                StaticData.CurrentLevel == 0 ? Line : Level;

        o.SetActive(true);

        first_time_in_menu = false;
        load_upgrade = false;

        // Opens buttons 0 to LastLevel - 1, so level_buttons needs at least LastLevel entries.
        for (int i = 0; i < StaticData.LastLevel; i++) {
            level_buttons[i].Open();
        }
        
    }

    public void LoadLevel(LevelButton sender) {
        StaticData.CurrentLine = 1;
        StaticData.CurrentLevel = sender.id;
        Application.LoadLevelAsync("Game");
    }

    public void LoadFreeRide(int line) {

        // Lines above LastLine are locked: the warning shows and nothing loads.
        if(StaticData.LastLine < line) {
            warning.SetActive(true);
            return;
        }

        StaticData.CurrentLevel = 0;
        StaticData.CurrentLine = line;
        Loading.SetActive(true);
        Application.LoadLevelAsync("Game");
    }

    [ContextMenu("Clear")]
    public void Clear() {
        PlayerPrefs.DeleteAll();
    }

    public GameObject[] line_groups;

    int line_id = 0;

    /// <summary>
    /// Shows the next group and disables the sender at the last group. PrevLines mirrors this down
    /// to group 0.
    /// </summary>
    public void NextLines(UnityEngine.UI.Button sender) {
        line_id++;
        if (line_id == line_groups.Length - 1) {
            sender.interactable = false;
        }
        line_groups[line_id - 1].SetActive(false);
        line_groups[line_id].SetActive(true);

    }

    public void PrevLines (UnityEngine.UI.Button sender) {
        line_id--;
        if (line_id == 0) {
            sender.interactable = false;
        }
        line_groups[line_id + 1].SetActive(false);
        line_groups[line_id].SetActive(true);
    }

    public void FreeGames() {
        Application.OpenURL(URL);
    }
}
