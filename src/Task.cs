/*
 * Pairs serialized TaskData with a text field for spoken lines. Confirm appends one random line
 * from mikeWords, separated from earlier text by a black dashed rule. Covered acts only for add
 * tasks, through a new TasksProgress: it either sets the option's day interval and covers it, or
 * zeroes the interval and uncovers it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;


[Serializable]
public class TaskData
{
    public string prefabPath;
    public bool isAddTask;
    public bool isCoveredTask;
    public int minDayInterval;
    public int maxDayInterval;
    public int taskOptionIndex;
    public string[] mikeWords;
}

public class Task : MonoBehaviour
{
    public TaskData TaskData;
    [HideInInspector] public TextMeshProUGUI MikeWordsText;

    private void AddWords(string text)
    {
        // An empty field takes the line as it is, so no separator comes before the first line.
        if (MikeWordsText.text=="")
        {
            MikeWordsText.text = text;
        }
        else
        {
            MikeWordsText.text += "\n<color=black>---------------------------------------\n" + text;
        }
    }
    public void Confirm()
    {
        AddWords(TaskData.mikeWords[UnityEngine.Random.Range(0, TaskData.mikeWords.Length)]);
    }
    public void Covered()
    {
        if (TaskData.isAddTask)
        {
            TasksProgress tasksProgress = new TasksProgress();
            if (TaskData.isCoveredTask)
            {
                tasksProgress.ChangeDayInterval(TaskData.taskOptionIndex, TaskData.minDayInterval, TaskData.maxDayInterval);
                tasksProgress.CoverTask(TaskData.taskOptionIndex);
            }
            else
            {
                tasksProgress.ChangeDayInterval(TaskData.taskOptionIndex, 0, 0);
                tasksProgress.UncoverTask(TaskData.taskOptionIndex);
            }
        }
    }
}
