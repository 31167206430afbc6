/*
 * Lists a mission's tasks and passes the mission on to a linked result screen that serves as the
 * start dialog. Declining hides that screen, and accepting hides it and also starts the mission by
 * its index.
 */
using UnityEngine;
using TMPro;
using System.Text;

public class MissionStartScreen : MonoBehaviour
{
    public  MissionCompletedScreen screen;

    public  TextMeshProUGUI TasksText;
    public  TextMeshProUGUI Rank3TimeText;
    public  TextMeshProUGUI Rank2TimeText;
    public  TextMeshProUGUI Rank1TimeText;
    
    private static          MissionStartScreen instance;
    private                 GlobalMissionsManager.GlobalMission mission;
    private                 StringBuilder sbuilder = new StringBuilder();

    /// <summary>
    /// The constructor sets the static reference, and Show falls back to a scene search when it is
    /// null and does nothing if none is found.
    /// </summary>
    public MissionStartScreen()
    {
        instance = this;
    }

    public static void Show(GlobalMissionsManager.GlobalMission Mission)
    {
        if(instance == null)
        {
            instance = FindObjectOfType<MissionStartScreen>();
            
            if (instance != null)
            {
                instance.show(Mission);
            }
        }
        else
        {
            instance.show(Mission);
        }
    }

    private void show(GlobalMissionsManager.GlobalMission Mission)
    {
        sbuilder.Clear();

        for (int i = 0; i < Mission.tasks.Length; i++)
        {
            sbuilder.Append("- ");
            sbuilder.Append(Mission.tasks[i]);
            sbuilder.Append('\n');
        }

        TasksText.text = sbuilder.ToString();

        mission = Mission;
        // The rank is set to 3 before the linked screen is shown, so that screen's star and reward
        // steps use the rank 3 data.
        Mission.aquiredRank = 3;
        screen.Show(Mission);
    }

    public void DeclineMission()
    {
        screen.Hide();
    }

    public void AcceptMission()
    {
        screen.Hide();
        GlobalMissionsManager.StartMission(mission.index);
    }
}
