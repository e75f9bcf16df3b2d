/*
 * A debug options object shared through the single static instance Current. It offers a Unity
 * logger toggle, commands that mark every tutorial flag visited or delete the stored tutorial
 * flags, and a read-only list of the visited flags. The nested attributes tag members with a sort
 * order, display name, number range or increment. Both tutorial commands raise PropertyChanged for
 * Flags, so subscribers learn that its value changed.
 */
using System;
using System.ComponentModel;
using LANRIVEX;
using LANRIVEX.Utils;
public delegate void SROptionsPropertyChanged(object sender, string propertyName);
public class SROptions
{
  private static readonly SROptions _current = new SROptions();
  public event SROptionsPropertyChanged PropertyChanged;

  [Category("My Category")]
  public bool UseUnityLogger
  {
    get
    {
      // Returns the stored field, not TriLogger's current setting. The two can differ if
      // TriLogger.IsUnityLogger is changed somewhere else.
      return _useUnityLogger;
    }

    set
    {
      TriLogger.IsUnityLogger = value;
      _useUnityLogger = value;
    }
  }

  [SROptions.Sort(1), Category("チュートリアルフラグ関連"), SROptions.DisplayName("全てのチュートリアルを行ったことにする")]
  public void EnableTutorialFlags()
  {
    foreach (G.eTUTORIALFLAG flagId in Enum.GetValues(typeof(G.eTUTORIALFLAG)))
    {
      G.TutorialFlagControl.SetVisited(flagId);
    }

    OnPropertyChanged("Flags");
  }

  [SROptions.DisplayName("全てのチュートリアルフラグを初期化する"), SROptions.Sort(2)]
  public void ResetTutorialFlags()
  {
    // Deletes the whole stored tutorial key instead of clearing the flags one at a time.
    LANRIVEX.Utils.TerminalStorageParamator.DeleteKey("tutorial");
    OnPropertyChanged("Flags");
  }

  [SROptions.Sort(3), SROptions.DisplayName("完了済みチュートリアルフラグ一覧")]
  public string Flags
  {
    get
    {
      // Lists the byte values of visited flags, each followed by a separator. Visited flags 0 and
      // 3 give "[0, 3, ]", and no visited flags give "[]".
      var ret = @"[";

      foreach (G.eTUTORIALFLAG flagId in Enum.GetValues(typeof(G.eTUTORIALFLAG)))
      {
        if (G.TutorialFlagControl.IsVisited(flagId))
        {
          ret += (byte)flagId + ", ";
        }
      }

      return ret + @"]";
    }
  }


  private bool _useUnityLogger;

  [AttributeUsage(AttributeTargets.Property)]
  public sealed class NumberRangeAttribute : Attribute
  {
    public readonly double Max;
    public readonly double Min;

    public NumberRangeAttribute(double min, double max)
    {
      Min = min;
      Max = max;
    }
  }

  [AttributeUsage(AttributeTargets.Property)]
  public sealed class IncrementAttribute : Attribute
  {
    public readonly double Increment;

    public IncrementAttribute(double increment)
    {
      Increment = increment;
    }
  }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
  public sealed class SortAttribute : Attribute
  {
    public readonly int SortPriority;

    public SortAttribute(int priority)
    {
      SortPriority = priority;
    }
  }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
  public sealed class DisplayNameAttribute : Attribute
  {
    public readonly string Name;

    public DisplayNameAttribute(string name)
    {
      Name = name;
    }
  }

  public static SROptions Current
  {
    get
    {
      return _current;
    }
  }

  public void OnPropertyChanged(string propertyName)
  {
    // With no subscribers, the null check makes raising the event do nothing.
    if (PropertyChanged != null)
      PropertyChanged(this, propertyName);
  }
}
