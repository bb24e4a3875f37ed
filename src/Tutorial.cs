/*
 * Shows briefing text one line per click before play resumes. Init fills parts, where index 0
 * holds the intro and index n holds the lines for mission ID n, then calls ShowText. ShowText
 * picks the intro on a first run and the current mission's lines otherwise, and for free ride
 * after the first run it resumes the game at once. Click steps through the chosen list, can chain
 * from the intro into the mission's lines, and at the end hides the panel and calls
 * MainController.Instance.Resume.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour {

    public Text label;

    /// <summary>
    /// Indexed by the same number as StaticData.CurrentLevel, so the 11 slots cover the intro and
    /// missions 1 to 10.
    /// </summary>
    List<string>[] parts;
    int lvl = 0;
    int part = 0;
    /// <summary>
    /// Copy of StaticData.first_time taken in ShowText. Click clears it after chaining into a
    /// mission, so the last click of that mission hides the panel.
    /// </summary>
    bool first_time;

    bool can_click = true;

    public void Init() {

        // Every slot from 0 to 10 needs at least one line, since ShowText and Click index
        // parts[lvl][part] directly.
        parts = new List<string>[11];
        //TUTORIAL
        parts[0] = new List<string>();
        parts[0].Add("Hello, trainee! I am here to show you how to drive a train.");
        parts[0].Add("Look here. It is a headlight button. And it is a whistle button.");
        parts[0].Add("Turn up the speed lever to start moving.");
        parts[0].Add("To stop the train - just turn down the speed lever.");
        parts[0].Add("And then turn up the brake lever");
        parts[0].Add("Be accurate! Do it very slow. Your train is full of people!");
        parts[0].Add("This button opens and closes the doors.");
        parts[0].Add("Now, turn up the left lever and start moving. Good luck!");

        //Krasnoselskaya - Komsomolskaya
        parts[1] = new List<string>();
        parts[1].Add("We are at Krasnoselskaya Station. Your first task is to drive to Komsomolskaya.");
        parts[1].Add("It’s pretty easy, you can do it.");


        //Lubyanka - Lubyanka
        parts[2] = new List<string>();
        parts[2].Add("Now you’ll learn how to stop the train without penalty.");
        parts[2].Add("Turn down a speed lever.\nAnd then, turn up the brake.");
        parts[2].Add("Just remember - always use the brake lever very precise.");
        parts[2].Add("You'll see a red stop sign. Stop your train in front of it.");
        //Krasnoselskaya - Komsomolskaya
        parts[3] = new List<string>();
        parts[3].Add("Next lesson. Speed up the train to 70km/h and then stop it at the station. ");

        //Park Kultury - Kropotkinskaya
        parts[4] = new List<string>();
        parts[4].Add("Today your task is to drive from Park Kultury to Kropotkinskaya Station. ");
        parts[4].Add("Watch your time, you have only 4 minutes!");

        //Sokolniki - Preobrazhenskaya Ploshchad
        parts[5] = new List<string>();
        parts[5].Add("Let’s make it a bit harder.");
        parts[5].Add("Get to Preobrazhenskaya Ploshchad within 3 minutes.");

        //Chistye Prudy - Okhotny Ryad
        parts[6] = new List<string>();
        parts[6].Add("How are you, driver? Our boss gave you a new task. ");
        parts[6].Add("Reach Okhotny Ryad Station within 5 minutes and don’t forget to stop at each station.");
        //Frunzenskaya - Biblioteka Imeni Lenina
        parts[7] = new List<string>();
        parts[7].Add("I bet that you can’t get to Biblioteka Imeni Lenina Station within 5 minutes. It is hard even for me!");

        //Universitet - Frunzenskaya
        parts[8] = new List<string>();
        parts[8].Add("Yesterday I achieved a record! I got to Frunzenskaya Station in 5 minutes. Can you beat it?");



        //FINAL
        parts[9] = new List<string>();
        parts[9].Add("Good morning.");
        parts[9].Add("Now, your destination point is Komsomolskaya. ");
        parts[9].Add("Drive carefully, I keep an eye on you.");

        //BONUS
        parts[10] = new List<string>();
        parts[10].Add("Do you know what is my favourite station? It is Park Kultury!");
        parts[10].Add("Drive there within 5 minutes. ");




        ShowText();
    }



    public void ShowText() {

        first_time = StaticData.first_time;

        // Free ride (level 0) has no briefing, so once the intro has been seen, play resumes and
        // the panel stays hidden.
        if (!first_time && StaticData.CurrentLevel == 0) {
            MainController.Instance.Resume();
            return;
        }
        gameObject.SetActive(true);

        // A first run starts with the intro even when a mission was chosen.
        lvl = first_time ? 0 : StaticData.CurrentLevel;
        part = 0;

        _showText();

    }

    IEnumerator showText() {
        label.text = string.Empty;
        can_click = false;
        string message = parts[lvl][part];
        for(int i = 0; i < message.Length; i+=3) {
            int len = Mathf.Clamp(i + 1, 0, message.Length);
            label.text = message.Substring(0, len);
            yield return null;
        }
        can_click = true;
    }

    void _showText() {
        string currentPart = parts[lvl][part];
        label.text = currentPart;
    }

    /// <summary>
    /// Example: parts[3] holds one line, so the first click makes part 1, which equals Count and
    /// ends the briefing.
    /// </summary>
    public void Click() {

        if (!can_click)
            return;

        part++;

        if(part == parts[lvl].Count) {
            // Only the end of the intro clears and saves the first-run flag.
            if(first_time) {
                StaticData.first_time = false;
                StaticData.Save();
            }
            // After the intro on a mission, play continues with the chosen mission's lines.
            if (first_time && StaticData.CurrentLevel > 0) {
                lvl = StaticData.CurrentLevel;
                part = 0;
                _showText();
                first_time = false;
                return;
            }

            // Reached at the end of a mission's lines, or at the end of the intro during free
            // ride.
            gameObject.SetActive(false);
            MainController.Instance.Resume();
            return;
        }

        _showText();

    }

}
