/*
 * Scrolls the mission list to one mission when the dialog opens, choosing the one-shot
 * Tank3D.currentCommand if set, else the last mission played. GoTo shifts the container left by a
 * fixed distance per mission, and OnDisable resets the offsets to 0 and 1616 so the next shift
 * starts from there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Select mission dialog.
/// </summary>
public class SelectMissionDialog : BaseDialog
{
    /// <summary>
    /// The container.
    /// </summary>
    public RectTransform container;
    private float min;
    private float max;

    private void OnEnable()
    {
        string command = Tank3D.currentCommand;
        if(!string.IsNullOrEmpty(command))
        {
            command = command.ToLower();
            GoTo(command);
        }
        else if(!string.IsNullOrEmpty(UserData.instance.LastMission))
        {
            GoTo(UserData.instance.LastMission.ToLower());
        }
        // The command is cleared so it only steers the next opening.
        Tank3D.currentCommand = string.Empty;
    }

    private void OnDisable()
    {
        container.offsetMin = new Vector2(0, 0);
        container.offsetMax = new Vector2(1616, 0);
    }

    private void GoTo(string mission)
    {
        // Offsets move relative to their current value: cold_war takes offsetMin.x from 0 to -1400
        // and offsetMax.x from 1616 to 216. Unknown names leave the list unmoved.
        if (mission == "world_war")
        {
            container.offsetMin = new Vector2(container.offsetMin.x - 450, 0);
            container.offsetMax = new Vector2(container.offsetMax.x - 450, 0);
        }
        else if (mission == "modern_war")
        {
            container.offsetMin = new Vector2(container.offsetMin.x - 930, 0);
            container.offsetMax = new Vector2(container.offsetMax.x - 930, 0);
        }
        else if (mission == "cold_war")
        {
            container.offsetMin = new Vector2(container.offsetMin.x - 1400, 0);
            container.offsetMax = new Vector2(container.offsetMax.x - 1400, 0);
        }
        else if (mission == "laser_war")
        {
            container.offsetMin = new Vector2(container.offsetMin.x - 1616, 0);
            container.offsetMax = new Vector2(container.offsetMax.x - 1616, 0);
        }
    }
}
