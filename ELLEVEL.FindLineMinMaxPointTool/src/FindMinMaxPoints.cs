/*
 * Finds, among the points of a fitted line, the ones with the smallest and largest coordinate
 * along X or along Y, and reports both points. Execute first asks the license service for a
 * feature value, then picks a branch by the runtime type name of the input. Cognex find-line
 * results add only points marked Used, while PowerLine_Result adds every entry of LinePoints. The
 * points are sorted ascending on the chosen axis, and the first and last become min and max. Each
 * failure path returns early with a Message, and success ends with an empty Message.
 */
using System;
using System.Collections.Generic;
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace ELLEVEL
{
  [Serializable]
  public class FindMinMaxPoints : CogSerializableChangedEventBase, ICloneable
  {
    /// <summary>
    /// Chooses the sort axis: true sorts by X, false by Y. The default constructor sets X.
    /// </summary>
    private bool _SortX;
    /// <summary>
    /// Flag bit passed to OnChanged when SortX takes a new value.
    /// </summary>
    public const long SfSortX = 2;
    protected const long SfNextSf = 4;
    /// <summary>
    /// Feature number looked up in the license service at the start of every Execute. Any returned
    /// value other than 1 stops the run with a message.
    /// </summary>
    private int FeatureCode = 581;
    private LicenseService LicenseManager = LicenseService.Instance;

    public FindMinMaxPoints()
    {
      _SortX = true;
    }

    /// <summary>
    /// Copy constructor used by Clone. It copies the sort axis, while FeatureCode and
    /// LicenseManager take their initializer values.
    /// </summary>
    public FindMinMaxPoints(FindMinMaxPoints other)
    {
      _SortX = other._SortX;
    }

    private FindMinMaxPoints(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }

    public bool SortX
    {
      get
      {
        return _SortX;
      }
      set
      {
        // Raising OnChanged only on a real change means assigning the current value sends no
        // change event.
        if (value != _SortX)
        {
          _SortX = value;
          OnChanged(SfSortX);
        }
      }
    }

    public object Clone()
    {
      return new FindMinMaxPoints(this);
    }


    /// <summary>
    /// Returns a results object whose Message is empty on success. On any early return, Message
    /// explains why and the coordinates keep their defaults.
    /// </summary>
    public FindLineMinMaxPointToolResults Execute(ICogImage InputImage, object LineResults)
    {
      var result = new FindLineMinMaxPointToolResults();
      if (LicenseManager.GetFeatureData(FeatureCode) != 1)
      {
        string Msg = $"{nameof(FindMinMaxPoints)} 插件无效！ 请先购买激活正式授权！";
        result.Message = Msg;
        return result;
      }
      try
      {

        if (LineResults == null)
        {
          result.Message = $"接收到无效的直线拟合输入数据{nameof(LineResults)}， 请检查工具配置！";
          return result;
        }
        // Branch choice compares only the simple type name, and the casts that follow depend on
        // that match.
        Type t = LineResults.GetType();
        if (t.Name == "CogFindLineResults")
        {
          var newpoints = new List<CogFindLineResult>();
          var orgpoints = (CogFindLineResults)LineResults;
          // A fit that used no points is reported as a failed line tool before any points are
          // copied.
          if (orgpoints.NumPointsUsed == 0)
          {
            result.Message = $"直线拟合工具失效！ 请检查工具参数设置！";
            return result;
          }
          for (int i = 0; i < orgpoints.Count; i++)
          {
            // A result that throws while being read or copied is skipped, so one bad entry does
            // not end the search.
            try
            {
              if (orgpoints[i].Used)
              {
                newpoints.Add(new CogFindLineResult(orgpoints[i]));
              }
            }
            catch
            {
            }
          }
          // Example: used points with X of 5, 2 and 9 sort to 2, 5, 9. Min is the point at X=2
          // with its own Y, and Max is the point at X=9.
          if (SortX)
          {
            newpoints.Sort((m, n) => m.X.CompareTo(n.X));
            if (newpoints[0].X > newpoints[newpoints.Count - 1].X)
            {
              result.MinX = newpoints[newpoints.Count - 1].X;
              result.MinY = newpoints[newpoints.Count - 1].Y;
              result.MaxX = newpoints[0].X;
              result.MaxY = newpoints[0].Y;
            }
            else
            {
              result.MinX = newpoints[0].X;
              result.MinY = newpoints[0].Y;
              result.MaxX = newpoints[newpoints.Count - 1].X;
              result.MaxY = newpoints[newpoints.Count - 1].Y;
            }
          }
          else
          {
            // Same selection on Y: points with Y of 4, 1 and 7 give Min at Y=1 and Max at Y=7,
            // each carrying its own X.
            newpoints.Sort((m, n) => m.Y.CompareTo(n.Y));
            if (newpoints[0].Y > newpoints[newpoints.Count - 1].Y)
            {
              result.MinX = newpoints[newpoints.Count - 1].X;
              result.MinY = newpoints[newpoints.Count - 1].Y;
              result.MaxX = newpoints[0].X;
              result.MaxY = newpoints[0].Y;
            }
            else
            {
              result.MinX = newpoints[0].X;
              result.MinY = newpoints[0].Y;
              result.MaxX = newpoints[newpoints.Count - 1].X;
              result.MaxY = newpoints[newpoints.Count - 1].Y;
            }
          }
        }
        else if (t.Name == "PowerLine_Result")
        {
          PowerLine_Result orgpoints = (PowerLine_Result)LineResults;
          var newpoints = new List<PointD>();
          if (orgpoints.LinePoints.Count == 0)
          {
            result.Message = $"导线拟合工具失效！ 请检查工具参数设置！";
            return result;
          }
          // Unlike the Cognex branch, every line point is copied, with no used filter.
          for (int i = 0; i < orgpoints.LinePoints.Count; i++)
          {
            newpoints.Add(new PointD(orgpoints.LinePoints[i].X, orgpoints.LinePoints[i].Y));
          }
          if (SortX)
          {
            newpoints.Sort((m, n) => m.X.CompareTo(n.X));
            if (newpoints[0].X > newpoints[newpoints.Count - 1].X)
            {
              result.MinX = newpoints[newpoints.Count - 1].X;
              result.MinY = newpoints[newpoints.Count - 1].Y;
              result.MaxX = newpoints[0].X;
              result.MaxY = newpoints[0].Y;
            }
            else
            {
              result.MinX = newpoints[0].X;
              result.MinY = newpoints[0].Y;
              result.MaxX = newpoints[newpoints.Count - 1].X;
              result.MaxY = newpoints[newpoints.Count - 1].Y;
            }
          }
          else
          {
            newpoints.Sort((m, n) => m.Y.CompareTo(n.Y));
            if (newpoints[0].Y > newpoints[newpoints.Count - 1].Y)
            {
              result.MinX = newpoints[newpoints.Count - 1].X;
              result.MinY = newpoints[newpoints.Count - 1].Y;
              result.MaxX = newpoints[0].X;
              result.MaxY = newpoints[0].Y;
            }
            else
            {
              result.MinX = newpoints[0].X;
              result.MinY = newpoints[0].Y;
              result.MaxX = newpoints[newpoints.Count - 1].X;
              result.MaxY = newpoints[newpoints.Count - 1].Y;
            }
          }
        }
        else
        {
          result.Message = $"{nameof(FindMinMaxPoints)} 接收到无效的直线拟合输入数据， 请检查工具配置！";
          return result;
        }

        // An empty Message marks a successful run.
        result.Message = $"";
        return result;
      }
      catch (CogException ex)
      {
        throw ex;
      }
      catch (Exception ex)
      {
        throw new FitLineToolException(ex.Message);
      }
    }
  }
}
