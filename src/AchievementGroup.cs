/*
 * Places only the achievements whose saved level is above zero into a layout picked by how many
 * there are, or shows a placeholder label when none qualify. It reads StaticData.achivments, so
 * StaticData.Init must have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementGroup : MonoBehaviour {


    public Transform[] parents;
    public AchivView[] achievs;
    public GameObject no_achieves_label;

    void OnEnable() {

        var list = new List<AchivView>();
        foreach(var item in achievs) {
            if (StaticData.achivments[item.key].Level > 0)
                list.Add(item);
        }

        if(list.Count == 0) {
            no_achieves_label.SetActive(true);
            return;
        }
        no_achieves_label.SetActive(false);

        // The layout for n earned achievements is parents[n - 1], and its children give the slot
        // positions. For example, two earned achievements use the two children of parents[1].
        var parent = parents[list.Count - 1];

        var ch = new Transform[list.Count];

        for (int i = 0; i < parent.childCount; i++) {
            ch[i] = parent.GetChild(i);
            
        }

        for(int i = 0; i  < list.Count; i++) {
            list[i].transform.position = ch[i].position;
        }
    }
}
