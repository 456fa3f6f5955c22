/*
 * Writes to Unity's console through static level methods. Each method sends its arguments to
 * PrintLog, which clears one shared StringBuilder and formats every argument with the recursive
 * AddItem. It then adds the game time and sends the text to Debug.Log, LogWarning or LogError by
 * level. Open and Close set a flag that matters only while playing; outside play mode every call
 * prints.
 */
using System;
using System.Text;
using UnityEngine;


/// <summary>
/// 日志输出
/// </summary>
public class DortanorLog
{
    // 是否开启打印
    static bool isOpen = true;

    // 拼接字符串,多个参数
    static StringBuilder strBuild = new StringBuilder();
    /// <summary>
    /// Wraps each item as " [x] "; an array becomes "Array" plus its nesting depth, starting at 1,
    /// with elements formatted one level deeper. E.g. Log(5, new int[]{1,2}) builds " [5]  [Array1[
    /// [1] , [2] ]] " before the time.
    /// </summary>
    private static void AddItem(object obj, int ind)
    {
        strBuild.Append(" [");
        if (obj == null)
        {
            strBuild.Append("Null");
        }
        else if (obj is Array)
        {
            strBuild.Append("Array");
            strBuild.Append(ind);
            strBuild.Append('[');
            Array arr = obj as Array;
            for (int i = 0; i < arr.Length; ++i)
            {
                AddItem(arr.GetValue(i), ind + 1);
                if (i != arr.Length - 1) strBuild.Append(',');
            }
            strBuild.Append(']');
        }
        else
        {
            // Any other value is appended through its ToString text.
            strBuild.Append(obj);
        }
        strBuild.Append("] ");
    }

    /// <summary>
    /// 关闭打印
    /// </summary>
    public static void Close()
    {
        isOpen = false;
    }
    /// <summary>
    /// Error级别的Print
    /// </summary>
    /// <param name="args">打印的数据</param>
    public static void Error(params object[] args)
    {
        PrintLog(DortanorLogLevel.Error, args);
    }
    /// <summary>
    /// Log级别的Print
    /// </summary>
    /// <param name="args">打印的数据</param>
    public static void Log(params object[] args)
    {
        PrintLog(DortanorLogLevel.Log, args);
    }
    /// <summary>
    /// 开启打印
    /// </summary>
    public static void Open()
    {
        isOpen = true;
    }
    /// <summary>
    /// Log级别的Print
    /// </summary>
    /// <param name="args">打印的数据</param>
    public static void Print(params object[] args)
    {
        // Same output and level as Log.
        PrintLog(DortanorLogLevel.Log, args);
    }
    /// <summary>
    /// 输出日志
    /// </summary>
    /// <param name="type">Debug的级别</param>
    /// <param name="args">打印数据</param>
    private static void PrintLog(DortanorLogLevel type, object[] args)
    {
        // Outside play mode this prints regardless of isOpen; during play it prints only while
        // open.
        if (Application.isPlaying == false || isOpen == true)
        {
            // A call with no arguments prints nothing at all, not even the time.
            if (args.Length == 0)
            {
                // 没有数据
            }
            else
            {
                // The builder is shared across calls, so it is emptied before each message.
                strBuild.Length = 0;
                for (int i = 0; i < args.Length; ++i)
                {
                    AddItem(args[i], 1);
                }
                // Time.time is seconds since the game started, appended after all arguments.
                strBuild.Append("[时间: " + Time.time + "]");
                switch (type)
                {
                    case DortanorLogLevel.Log: Debug.Log(strBuild); break;
                    case DortanorLogLevel.Warning: Debug.LogWarning(strBuild); break;
                    case DortanorLogLevel.Error: Debug.LogError(strBuild); break;
                }
            }
        }
    }
    /// <summary>
    /// Warning级别的Print
    /// </summary>
    /// <param name="args">打印的数据</param>
    public static void Warning(params object[] args)
    {
        PrintLog(DortanorLogLevel.Warning, args);
    }

}
