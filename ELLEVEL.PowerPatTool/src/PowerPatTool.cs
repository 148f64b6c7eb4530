/*
 * Wraps a native edge-pattern matcher (the WelmeFen calls) as a VisionPro tool. An 8-bit grey
 * train image, one include region and any number of exclude rectangles and circles are trained
 * into a coarse probe model and low and high fine dipole models. Train copies these out of native
 * memory into managed lists. ConfigToolModel pushes them back into a fresh native handle after
 * cloning or deserializing. Run parameters and the origin reach the same handle through two
 * separate SetToolParameter calls. InternalRun runs only while _trained is true; every
 * model-affecting setter clears that flag. Interactive shapes in the record tree swap paired
 * DraggingStopped/Changed handlers so that each finished edit is reported once.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using WelmeFen;
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ELLEVEL
{
	/// <summary>
	/// The output terminals expose the whole Result plus PointX, PointY and PointRad of the first
	/// result item. Those three paths index Item[0], so they only resolve when the run produced at
	/// least one item.
	/// </summary>
	[Serializable]
	[CogDefaultToolOutputTerminal(0, "Result", "Result")]
	[CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
	[Editor(typeof(PowerPatEditV2), typeof(System.Windows.Forms.Control))]
	[CogDefaultToolOutputTerminal(1, "Result.Item[0].PointX", "Result.Item[0].PointX")]
	[CogDefaultToolOutputTerminal(2, "Result.Item[0].PointY", "Result.Item[0].PointY")]
	[CogDefaultToolOutputTerminal(3, "Result.Item[0].PointRad", "Result.Item[0].PointRad")]
	[DesignerCategory("")]
	public class PowerPatTool : CogToolBase
	{
		/// <summary>
		/// Stored as an int in the base field LastRunRecordEnable_. The enum is a bit mask, tested
		/// with &amp; in InternalCreateLastRunRecord.
		/// </summary>
		public PowerPat_LastRunRecordConstants LastRunRecordEnable
		{
			get
			{
				return (PowerPat_LastRunRecordConstants)base.LastRunRecordEnable_;
			}
			set
			{
				base.LastRunRecordEnable_ = (int)value;
				base.OnChanged(SfLastRunRecordEnable);
			}
		}

		/// <summary>
		/// Stored as an int in the base field CurrentRecordEnable_. Its InputImage and TrainImage
		/// bits each gate a branch of InternalCreateCurrentRecord.
		/// </summary>
		public PowerPat_CurrentRunRecordConstants CurrentRunRecordEnable
		{
			get
			{
				return (PowerPat_CurrentRunRecordConstants)base.CurrentRecordEnable_;
			}
			set
			{
				base.CurrentRecordEnable_ = (int)value;
				base.OnChanged(SfCurrentRunRecordEnable);
			}
		}

		/// <summary>
		/// Setting the image does not run the tool; it stores the reference and may create the
		/// search shapes.
		/// </summary>
		public CogImage8Grey InputImage
		{
			get
			{
				return this._inputImage;
			}
			set
			{
				// A null value is ignored, so once an image is set the property cannot be cleared
				// back to null through this setter.
				bool valid = value != null;
				if (valid)
				{
					CogImage8Grey inputImage = this._inputImage;
					// Assigning the same image again does nothing and raises no change event.
					if (inputImage == null || !inputImage.Equals(value))
					{
						this._inputImage = value;
						// The search shapes are created only on the first image. Later images keep
						// the existing shapes, so a search region the user placed survives an
						// image change. The image's selected space name is copied so the shape is
						// drawn in the same space as the image.
						if (this._runRoi_rotRectangle == null)
						{
							this._runRoi_rotRectangle = new CogRectangleAffine();
							this._runRoi_rotRectangle.FitToImage(this._inputImage, 0.25, 0.25);
							this._runRoi_rotRectangle.SelectedSpaceName = this._inputImage.SelectedSpaceName;
						}
						if (this._runRoi_circle == null)
						{
							this._runRoi_circle = new CogCircle();
							this._runRoi_circle.FitToImage(this._inputImage, 0.25, 0.25);
							this._runRoi_circle.SelectedSpaceName = this._inputImage.SelectedSpaceName;
						}
						// 33 is SfInputImage (32) combined with bit 1.
						base.OnChanged(33L);
					}
				}
			}
		}

		/// <summary>
		/// Replacing the train image always invalidates the trained model, even if the new image is
		/// identical.
		/// </summary>
		public CogImage8Grey TrainImage
		{
			get
			{
				return this._trainImage;
			}
			set
			{
				if (value != null)
				{
					this._trainImage = value;
					this._trained = false;
					// Both include shapes are refitted to the new image, so a user-placed include
					// region is lost whenever the train image is replaced. The exclude lists are
					// left as they are.
					this._modelRoi_include_rotRectangle.FitToImage(this._trainImage, 0.25, 0.25);
					this._modelRoi_include_circle.FitToImage(this._trainImage, 0.25, 0.25);
					// 193 is SfModelParamChanged (128), SfTrainImage (64) and bit 1.
					base.OnChanged(193L);
				}
			}
		}

		/// <summary>
		/// The origin setters only edit _originPoint and raise SfOriginChanged. The native tool
		/// sees the new origin only after ConfigToolOrigin runs, as it does from SetCenterOrigin,
		/// from Origin_Changed and in both constructors that restore state.
		/// </summary>
		public double OriginX
		{
			get
			{
				return this._originPoint.OriginX;
			}
			set
			{
				this._originPoint.OriginX = value;
				base.OnChanged(SfOriginChanged);
			}
		}

		public double OriginY
		{
			get
			{
				return this._originPoint.OriginY;
			}
			set
			{
				this._originPoint.OriginY = value;
				base.OnChanged(SfOriginChanged);
			}
		}

		public double OriginAngle
		{
			get
			{
				return this._originPoint.Rotation;
			}
			set
			{
				this._originPoint.Rotation = value;
				base.OnChanged(SfOriginChanged);
			}
		}

		/// <summary>
		/// Setting this to true does not train anything. InternalRun and the record builders trust
		/// the flag, so it should only be forced true when the native handle already holds a model.
		/// </summary>
		public bool Trained
		{
			get
			{
				return this._trained;
			}
			set
			{
				this._trained = value;
				base.OnChanged(SfModelTrained);
			}
		}

		/// <summary>
		/// This is the only run parameter whose setter pushes the full parameter block to the
		/// native tool at once.
		/// </summary>
		public bool RunParam_Polarity
		{
			get
			{
				return this._runParam_polarity;
			}
			set
			{
				this._runParam_polarity = value;
				this.ConfigToolRunParam();
			}
		}

		/// <summary>
		/// 0 selects the rotated-rectangle include region; any other value selects the circle, as
		/// the getters and ConfigTrainRoiFromCogGeometry show.
		/// </summary>
		public int ModelParam_RoiShape
		{
			get
			{
				return this._modelParam_roiShape;
			}
			set
			{
				int modelParam_roiShape = this._modelParam_roiShape;
				this._modelParam_roiShape = value;
				// Training is invalidated only on an actual change; setting the current shape
				// again is a no-op.
				if (modelParam_roiShape != this._modelParam_roiShape)
				{
					this._trained = false;
					// 641 is SfModelRoiShapeChanged (512), SfModelParamChanged (128) and bit 1.
					base.OnChanged(641L);
				}
			}
		}

		public bool ModelParam_AutoEdgeThreshold
		{
			get
			{
				return this._autoEdgeThreshold;
			}
			// Unlike the edge-threshold setter, this one invalidates training and raises 257
			// (SfModelTrained | 1) even when the value is unchanged.
			set
			{
				this._autoEdgeThreshold = value;
				this._trained = false;
				base.OnChanged(257L);
			}
		}

		public int ModelParam_EdgeThreshold
		{
			get
			{
				return this._edgeThreshold;
			}
			set
			{
				int edgeThreshold = this._edgeThreshold;
				this._edgeThreshold = value;
				// For example, writing 100 when it already holds 100 keeps _trained and raises no
				// event.
				if (edgeThreshold != this._edgeThreshold)
				{
					this._trained = false;
					base.OnChanged(257L);
				}
			}
		}

		/// <summary>
		/// Reads and writes go to whichever include shape _modelParam_roiShape selects; the other
		/// shape keeps its own centre.
		/// </summary>
		public double ModelParam_Roi_Cog_CenterX
		{
			get
			{
				bool isRotRectangle = this._modelParam_roiShape == 0;
				double result;
				if (isRotRectangle)
				{
					result = this._modelRoi_include_rotRectangle.CenterX;
				}
				else
				{
					result = this._modelRoi_include_circle.CenterX;
				}
				return result;
			}
			set
			{
				if (this._modelParam_roiShape == 0)
				{
					double centerX = this._modelRoi_include_rotRectangle.CenterX;
					this._modelRoi_include_rotRectangle.CenterX = value;
					// Values are compared after casting to float because the native side receives
					// floats. Example: 100.0 and 100.00000001 cast to the same float, so training
					// stays valid.
					if ((float)centerX != (float)this._modelRoi_include_rotRectangle.CenterX)
					{
						this._trained = false;
					}
				}
				else
				{
					double centerX2 = this._modelRoi_include_circle.CenterX;
					this._modelRoi_include_circle.CenterX = value;
					if ((float)centerX2 != (float)this._modelRoi_include_circle.CenterX)
					{
						this._trained = false;
					}
				}
				// The event fires whenever the tool is untrained, so it also fires when an
				// untrained tool gets an unchanged value.
				if (!this._trained)
				{
					base.OnChanged(SfModelParamChanged);
				}
			}
		}

		public double ModelParam_Roi_Cog_CenterY
		{
			get
			{
				bool isRotRectangle = this.ModelParam_RoiShape == 0;
				double result;
				if (isRotRectangle)
				{
					result = this._modelRoi_include_rotRectangle.CenterY;
				}
				else
				{
					result = this._modelRoi_include_circle.CenterY;
				}
				return result;
			}
			set
			{
				if (this.ModelParam_RoiShape == 0)
				{
					double centerY = this._modelRoi_include_rotRectangle.CenterY;
					this._modelRoi_include_rotRectangle.CenterY = value;
					if ((float)centerY != (float)this._modelRoi_include_rotRectangle.CenterY)
					{
						this._trained = false;
					}
				}
				else
				{
					double centerY2 = this._modelRoi_include_circle.CenterY;
					this._modelRoi_include_circle.CenterY = value;
					if ((float)centerY2 != (float)this._modelRoi_include_circle.CenterY)
					{
						this._trained = false;
					}
				}
				if (!this._trained)
				{
					base.OnChanged(SfModelParamChanged);
				}
			}
		}

		/// <summary>
		/// These three setters always write the rectangle, whichever shape is currently selected. A
		/// rectangle edit while the circle is active still invalidates training if the value
		/// changes.
		/// </summary>
		public double ModelParam_Roi_CogRotRectangle_Width
		{
			get
			{
				return this._modelRoi_include_rotRectangle.SideXLength;
			}
			set
			{
				double sideXLength = this._modelRoi_include_rotRectangle.SideXLength;
				this._modelRoi_include_rotRectangle.SideXLength = value;
				if ((float)sideXLength != (float)this._modelRoi_include_rotRectangle.SideXLength)
				{
					this._trained = false;
				}
				if (!this._trained)
				{
					base.OnChanged(SfModelParamChanged);
				}
			}
		}

		public double ModelParam_Roi_CogRotRectangle_Height
		{
			get
			{
				return this._modelRoi_include_rotRectangle.SideYLength;
			}
			set
			{
				double sideYLength = this._modelRoi_include_rotRectangle.SideYLength;
				this._modelRoi_include_rotRectangle.SideYLength = value;
				if ((float)sideYLength != (float)this._modelRoi_include_rotRectangle.SideYLength)
				{
					this._trained = false;
				}
				if (!this._trained)
				{
					base.OnChanged(SfModelParamChanged);
				}
			}
		}

		public double ModelParam_Roi_CogRotRectangle_Angle
		{
			get
			{
				return this._modelRoi_include_rotRectangle.Rotation;
			}
			set
			{
				double rotation = this._modelRoi_include_rotRectangle.Rotation;
				this._modelRoi_include_rotRectangle.Rotation = value;
				if ((float)rotation != (float)this._modelRoi_include_rotRectangle.Rotation)
				{
					this._trained = false;
				}
				if (!this._trained)
				{
					base.OnChanged(SfModelParamChanged);
				}
			}
		}

		/// <summary>
		/// Always writes the circle, whichever shape is selected, with the same float comparison as
		/// the rectangle setters.
		/// </summary>
		public double ModelParam_Roi_CogCircle_Radius
		{
			get
			{
				return this._modelRoi_include_circle.Radius;
			}
			set
			{
				double radius = this._modelRoi_include_circle.Radius;
				this._modelRoi_include_circle.Radius = value;
				if ((float)radius != (float)this._modelRoi_include_circle.Radius)
				{
					this._trained = false;
				}
				if (!this._trained)
				{
					base.OnChanged(SfModelParamChanged);
				}
			}
		}

		/// <summary>
		/// Like the other plain run-parameter setters below, this only stores the value. It reaches
		/// the native tool the next time ConfigToolRunParam runs, for example through
		/// RunParam_Polarity or a public call.
		/// </summary>
		public double RunParam_AngleMin
		{
			get
			{
				return this._runParam_angleMin;
			}
			set
			{
				this._runParam_angleMin = value;
			}
		}

		public double RunParam_AngleMax
		{
			get
			{
				return this._runParam_angleMax;
			}
			set
			{
				this._runParam_angleMax = value;
			}
		}

		public double RunParam_ScaleMin
		{
			get
			{
				return this._runParam_scaleMin;
			}
			set
			{
				this._runParam_scaleMin = value;
			}
		}

		public double RunParam_ScaleMax
		{
			get
			{
				return this._runParam_scaleMax;
			}
			set
			{
				this._runParam_scaleMax = value;
			}
		}

		public double RunParam_ScoreMin
		{
			get
			{
				return this._runParam_scoreMin;
			}
			set
			{
				this._runParam_scoreMin = value;
			}
		}

		/// <summary>
		/// The backing field is named _ramParam_overlapRatio; the constructors and
		/// ConfigToolRunParam use that same field.
		/// </summary>
		public double RunParam_OverlapRatio
		{
			get
			{
				return this._ramParam_overlapRatio;
			}
			set
			{
				this._ramParam_overlapRatio = value;
			}
		}

		/// <summary>
		/// InitializeRunParams does not set this, so a new tool starts at 0. ConfigToolRunParam
		/// narrows it to int; a value above int.MaxValue does not keep its magnitude.
		/// </summary>
		public long RunParam_MaxTime
		{
			get
			{
				return this._runParam_maxTime;
			}
			set
			{
				if (this._runParam_maxTime != value)
				{
					this._runParam_maxTime = value;
				}
			}
		}

		public int RunParam_SearchNumberMax
		{
			get
			{
				return this._runParam_searchNumberMax;
			}
			set
			{
				this._runParam_searchNumberMax = value;
			}
		}

		/// <summary>
		/// 1 uses the rotated-rectangle search shape, 2 the circle, and 0 adds no search shape;
		/// other code compares against exactly these values. 4097 is SfRunRegionChanged (4096) with
		/// bit 1.
		/// </summary>
		public int RunParam_SearchRegionType
		{
			get
			{
				return this._runParam_searchRegionType;
			}
			set
			{
				this._runParam_searchRegionType = value;
				base.OnChanged(4097L);
			}
		}

		/// <summary>
		/// This returns the live shape, so edits made through it bypass the setters below and raise
		/// no event from this class.
		/// </summary>
		public CogRectangleAffine SearchRoi_RotRectangle
		{
			get
			{
				return this._runRoi_rotRectangle;
			}
		}

		/// <summary>
		/// The search-region setters dereference the shape without a check. The shape exists only
		/// after an input image was set or after copying from a tool that had one.
		/// </summary>
		public double SearchRoi_RotRectangle_CenterX
		{
			get
			{
				return this._runRoi_rotRectangle.CenterX;
			}
			set
			{
				this._runRoi_rotRectangle.CenterX = value;
				base.OnChanged(1L);
			}
		}

		public double SearchRoi_RotRectangle_CenterY
		{
			get
			{
				return this._runRoi_rotRectangle.CenterY;
			}
			set
			{
				this._runRoi_rotRectangle.CenterY = value;
				base.OnChanged(1L);
			}
		}

		public double SearchRoi_RotRectangle_Width
		{
			get
			{
				return this._runRoi_rotRectangle.SideXLength;
			}
			set
			{
				this._runRoi_rotRectangle.SideXLength = value;
				base.OnChanged(1L);
			}
		}

		public double SearchRoi_RotRectangle_Height
		{
			get
			{
				return this._runRoi_rotRectangle.SideYLength;
			}
			set
			{
				this._runRoi_rotRectangle.SideYLength = value;
				base.OnChanged(1L);
			}
		}

		public double SearchRoi_RotRectangle_Angle
		{
			get
			{
				return this._runRoi_rotRectangle.Rotation;
			}
			set
			{
				this._runRoi_rotRectangle.Rotation = value;
				base.OnChanged(1L);
			}
		}

		public CogCircle SearchRoi_Circle
		{
			get
			{
				return this._runRoi_circle;
			}
		}

		public double SearchRoi_Circle_CenterX
		{
			get
			{
				return this._runRoi_circle.CenterX;
			}
			set
			{
				this._runRoi_circle.CenterX = value;
				base.OnChanged(1L);
			}
		}

		public double SearchRoi_Circle_CenterY
		{
			get
			{
				return this._runRoi_circle.CenterY;
			}
			set
			{
				this._runRoi_circle.CenterY = value;
				base.OnChanged(1L);
			}
		}

		public double SearchRoi_Circle_Radius
		{
			get
			{
				return this._runRoi_circle.Radius;
			}
			set
			{
				this._runRoi_circle.Radius = value;
				base.OnChanged(1L);
			}
		}

		/// <summary>
		/// The train-contour flags only take effect while the tool is trained and the matching
		/// display-point list is non-null, as checked in InternalCreateCurrentRecord.
		/// </summary>
		public bool Display_train_coarseContour
		{
			get
			{
				return this._display_train_coarseContour;
			}
			set
			{
				this._display_train_coarseContour = value;
				base.OnChanged(1L);
			}
		}

		public bool Display_train_fineContour
		{
			get
			{
				return this._display_train_fineContour;
			}
			set
			{
				this._display_train_fineContour = value;
				base.OnChanged(1L);
			}
		}

		/// <summary>
		/// The run display flags act per result item in InternalCreateLastRunRecord. They raise bit
		/// 2 rather than bit 1.
		/// </summary>
		public bool Display_run_contour
		{
			get
			{
				return this._display_run_contour;
			}
			set
			{
				this._display_run_contour = value;
				base.OnChanged(2L);
			}
		}

		public bool Display_run_origin
		{
			get
			{
				return this._display_run_origin;
			}
			set
			{
				this._display_run_origin = value;
				base.OnChanged(2L);
			}
		}

		public bool Display_run_coordinate
		{
			get
			{
				return this._display_run_coordinate;
			}
			set
			{
				this._display_run_coordinate = value;
				base.OnChanged(2L);
			}
		}

		public bool Display_run_roi
		{
			get
			{
				return this._display_run_roi;
			}
			set
			{
				this._display_run_roi = value;
				base.OnChanged(2L);
			}
		}

		/// <summary>
		/// The new values are copied into the existing _result object rather than replacing it, so
		/// code holding the old Result reference sees them. Items is assigned by reference, so both
		/// objects share one item collection.
		/// </summary>
		public PowerPat_Results Result
		{
			get
			{
				return this._result;
			}
			set
			{
				PowerPat_Results result = this._result;
				if (result == null || !result.Equals(value))
				{
					this._result.Count = value.Count;
					this._result.Items = value.Items;
					this._result.Message = value.Message;
					base.OnChanged(SfResult);
				}
			}
		}

		/// <summary>
		/// Replaces the object InternalRun delegates execution to. A null value raises no
		/// dereference here, but the next run would use it.
		/// </summary>
		public PowerPat_Process Operator
		{
			get
			{
				return this._operator;
			}
			set
			{
				PowerPat_Process @operator = this._operator;
				if (@operator == null || !@operator.Equals(value))
				{
					this._operator = value;
					base.OnChanged(SfOperator);
				}
			}
		}

		/// <summary>
		/// Order matters here. The native handle must exist before ConfigToolRunParam, which does
		/// nothing while _toolHandle is 0. InitializeRunParams must fill the defaults before they
		/// are pushed.
		/// </summary>
		public PowerPatTool()
		{
			// 3 sets the two lowest flag bits of both record masks.
			this.CurrentRecordEnable_ = 3;
			this.LastRunRecordEnable_ = 3;
			this.InitializeToolPtr();
			this.InitializeRunParams();
			this.ConfigToolRunParam();
			this._trained = false;
			this._autoEdgeThreshold = true;
			this._edgeThreshold = 100;
			// Both automatic fine thresholds start at 10. Train later overwrites them with values
			// returned by GetModel.
			this._fineModel_autoEdgeThresholdLow = 10f;
			this._fineModel_autoEdgeThresholdHigh = 10f;
		}

		/// <summary>
		/// Runs after the base copy and the field initializers, so the exclude lists and origin
		/// already hold fresh empty objects here.
		/// </summary>
		public PowerPatTool(PowerPatTool otherTool) : base(otherTool)
		{
			if (otherTool._inputImage != null)
			{
				// Images are copied with CopyBase, so the clone's image is a separate object from
				// the source tool's.
				this._inputImage = (CogImage8Grey)otherTool._inputImage.CopyBase(0);
			}
			if (otherTool._trainImage != null)
			{
				this._trainImage = (CogImage8Grey)otherTool._trainImage.CopyBase(0);
			}
			// Scalars the model depends on are copied before ConfigToolModel runs further down,
			// because it reads the ROI shape, include shapes and train image to build the region.
			this._modelParam_roiShape = otherTool._modelParam_roiShape;
			this._autoEdgeThreshold = otherTool._autoEdgeThreshold;
			this._edgeThreshold = otherTool._edgeThreshold;
			this._fineModel_autoEdgeThresholdLow = otherTool._fineModel_autoEdgeThresholdLow;
			this._fineModel_autoEdgeThresholdHigh = otherTool._fineModel_autoEdgeThresholdHigh;
			this._trained = otherTool._trained;
			if (otherTool._originPoint != null)
			{
				this._originPoint = (CogCoordinateAxes)otherTool._originPoint.Copy(CogCopyShapeConstants.All);
			}
			if (otherTool._modelRoi_include_rotRectangle != null)
			{
				this._modelRoi_include_rotRectangle = (CogRectangleAffine)otherTool._modelRoi_include_rotRectangle.Copy(CogCopyShapeConstants.All);
			}
			if (otherTool._modelRoi_include_circle != null)
			{
				this._modelRoi_include_circle = (CogCircle)otherTool._modelRoi_include_circle.Copy(CogCopyShapeConstants.All);
			}
			// The list created by the field initializer is cleared, then filled with shape copies,
			// so dragging an exclude region in one tool does not move the other's.
			if (otherTool._modelRoi_exclude_rotRectangle != null)
			{
				this._modelRoi_exclude_rotRectangle.Clear();
				for (int i = 0; i < otherTool._modelRoi_exclude_rotRectangle.Count; i++)
				{
					CogRectangleAffine rectangle = (CogRectangleAffine)otherTool._modelRoi_exclude_rotRectangle[i].Copy(CogCopyShapeConstants.All);
					this._modelRoi_exclude_rotRectangle.Add(rectangle);
				}
			}
			if (otherTool._modelRoi_exclude_circle != null)
			{
				this._modelRoi_exclude_circle.Clear();
				for (int j = 0; j < otherTool._modelRoi_exclude_circle.Count; j++)
				{
					CogCircle circle = (CogCircle)otherTool._modelRoi_exclude_circle[j].Copy(CogCopyShapeConstants.All);
					this._modelRoi_exclude_circle.Add(circle);
				}
			}
			// The clone gets its own native handle instead of sharing the source's. Both
			// finalizers release their own handle.
			this.InitializeToolPtr();
			// Unlike the shapes, the model lists are shared references, not copies. Train replaces
			// them with new lists rather than editing them, so retraining one tool does not alter
			// the other.
			if (otherTool._coarseModel_probes != null)
			{
				this._coarseModel_probes = otherTool._coarseModel_probes;
			}
			this._coarseModel_granularity = otherTool._coarseModel_granularity;
			this._coarseModel_centerPX = otherTool._coarseModel_centerPX;
			this._coarseModel_centerPY = otherTool._coarseModel_centerPY;
			if (otherTool._coarseModel_displayPoints != null)
			{
				this._coarseModel_displayPoints = otherTool._coarseModel_displayPoints;
			}
			if (otherTool._fineModel_dipoles_low != null)
			{
				this._fineModel_dipoles_low = otherTool._fineModel_dipoles_low;
			}
			if (otherTool._fineModel_dipoles_high != null)
			{
				this._fineModel_dipoles_high = otherTool._fineModel_dipoles_high;
			}
			if (otherTool._fineModel_fieldArray_low != null)
			{
				this._fineModel_fieldArray_low = otherTool._fineModel_fieldArray_low;
			}
			if (otherTool._fineModel_fieldArray_high != null)
			{
				this._fineModel_fieldArray_high = otherTool._fineModel_fieldArray_high;
			}
			this._fineModel_fieldArray_rows_low = otherTool._fineModel_fieldArray_rows_low;
			this._fineModel_fieldArray_cols_low = otherTool._fineModel_fieldArray_cols_low;
			this._fineModel_fieldArray_rows_high = otherTool._fineModel_fieldArray_rows_high;
			this._fineModel_fieldArray_cols_high = otherTool._fineModel_fieldArray_cols_high;
			if (otherTool._fineModel_dipoleIndices_low != null)
			{
				this._fineModel_dipoleIndices_low = otherTool._fineModel_dipoleIndices_low;
			}
			if (otherTool._fineModel_dipoleIndices_high != null)
			{
				this._fineModel_dipoleIndices_high = otherTool._fineModel_dipoleIndices_high;
			}
			this._fineModel_dipoleIndices_rows_low = otherTool._fineModel_dipoleIndices_rows_low;
			this._fineModel_dipoleIndices_cols_low = otherTool._fineModel_dipoleIndices_cols_low;
			this._fineModel_dipoleIndices_rows_high = otherTool._fineModel_dipoleIndices_rows_high;
			this._fineModel_dipoleIndices_cols_high = otherTool._fineModel_dipoleIndices_cols_high;
			this._fineModel_leftTopCornerX = otherTool._fineModel_leftTopCornerX;
			this._fineModel_leftTopCornerY = otherTool._fineModel_leftTopCornerY;
			this._fineModel_ratio = otherTool._fineModel_ratio;
			this._fineModel_offsetXLow2High = otherTool._fineModel_offsetXLow2High;
			this._fineModel_offsetYLow2High = otherTool._fineModel_offsetYLow2High;
			if (otherTool._fineModel_displayPoints != null)
			{
				this._fineModel_displayPoints = otherTool._fineModel_displayPoints;
			}
			if (otherTool._fineModel_roi_rotRect != null)
			{
				this._fineModel_roi_rotRect = (CogRectangleAffine)otherTool._fineModel_roi_rotRect.Copy(CogCopyShapeConstants.All);
			}
			if (otherTool._fineModel_roi_circle != null)
			{
				this._fineModel_roi_circle = (CogCircle)otherTool._fineModel_roi_circle.Copy(CogCopyShapeConstants.All);
			}
			// Rebuilds the trained model inside the new handle from the copied lists. If the lists
			// are missing or empty, this leaves _trained false even though the source was trained.
			this.ConfigToolModel();
			this._runParam_polarity = otherTool._runParam_polarity;
			this._runParam_angleMin = otherTool._runParam_angleMin;
			this._runParam_angleMax = otherTool._runParam_angleMax;
			this._runParam_scaleMin = otherTool._runParam_scaleMin;
			this._runParam_scaleMax = otherTool._runParam_scaleMax;
			this._runParam_scoreMin = otherTool._runParam_scoreMin;
			this._ramParam_overlapRatio = otherTool._ramParam_overlapRatio;
			this._runParam_maxTime = otherTool._runParam_maxTime;
			this._runParam_searchNumberMax = otherTool._runParam_searchNumberMax;
			this._runParam_searchRegionType = otherTool._runParam_searchRegionType;
			if (otherTool._runRoi_rotRectangle != null)
			{
				this._runRoi_rotRectangle = (CogRectangleAffine)otherTool._runRoi_rotRectangle.Copy(CogCopyShapeConstants.All);
			}
			if (otherTool._runRoi_circle != null)
			{
				this._runRoi_circle = (CogCircle)otherTool._runRoi_circle.Copy(CogCopyShapeConstants.All);
			}
			// Run parameters are pushed after the model and before the origin. ConfigToolOrigin
			// needs _trainImage and _originPoint, both copied above.
			this.ConfigToolRunParam();
			this.ConfigToolOrigin();
			if (otherTool._operator != null)
			{
				// The operator is cloned, so the two tools do not share its state.
				this._operator = (PowerPat_Process)otherTool._operator.Clone();
			}
		}

		/// <summary>
		/// Runs after the base constructor has restored the stored state. A native handle is never
		/// stored, so a new one is created, then the model, run parameters and origin are pushed
		/// into it in the same order as the copy constructor.
		/// </summary>
		private PowerPatTool(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.CurrentRecordEnable_ = 3;
			this.LastRunRecordEnable_ = 3;
			this.InitializeToolPtr();
			// 8192 is SfRunParamChanged.
			base.OnChanged(8192L);
			this.ConfigToolModel();
			this.ConfigToolRunParam();
			this.ConfigToolOrigin();
		}

		protected override object Clone()
		{
			return new PowerPatTool(this);
		}

		/// <summary>
		/// Releases the native tool only when a handle was obtained; 0 means InitializeToolPtr
		/// never set one. The handle type must match the EdgePatternTool type used at creation.
		/// </summary>
		~PowerPatTool()
		{
			if (this._toolHandle != 0L)
			{
				WelmeFen.DalreNo_Structure_ToolPtr dalreNo_Structure_ToolPtr = default(WelmeFen.DalreNo_Structure_ToolPtr);
				dalreNo_Structure_ToolPtr.Type = WelmeFen.DalreNo_Enum_ToolType.EdgePatternTool;
				dalreNo_Structure_ToolPtr.ToolHandle = this._toolHandle;
				WelmeFen.BasicFunctions.DalreNo_Function_ReleaseTool(ref dalreNo_Structure_ToolPtr);
			}
			if (this._mat != null)
			{
				this._mat.Release();
			}
		}

		/// <summary>
		/// Builds the record tree for the interactive current-record display. It covers the input
		/// image with its active search shape and the train image with the origin, include and
		/// exclude regions and, once trained, the model contours.
		/// </summary>
		protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
		{
			// Each branch runs only when its bit is set in CurrentRecordEnable_; the constructors
			// set 3.
			if (((PowerPat_CurrentRunRecordConstants)base.CurrentRecordEnable_ & PowerPat_CurrentRunRecordConstants.InputImage) > PowerPat_CurrentRunRecordConstants.None)
			{
				CogRecord cogRecord = new CogRecord("InputImage~area", typeof(CogImage8Grey), CogRecordUsageConstants.Result, false, this._inputImage, "Input Image");
				newRecord.SubRecords.Add(cogRecord);
				if (this._inputImage != null)
				{
					// Only the shape matching _runParam_searchRegionType is added; type 0 shows no
					// search region.
					if (this._runParam_searchRegionType == 1)
					{
						// Handlers are removed before being added because this method runs again
						// on every record rebuild. Removing a handler that is not attached has no
						// effect in C#, and without the removal each rebuild would add another
						// subscription.
						this._runRoi_rotRectangle.DraggingStopped -= new CogDraggingStoppedEventHandler(this.InteractiveSearchRegion_RotRectangle_DraggingStopped);
						this._runRoi_rotRectangle.Changed -= new CogChangedEventHandler(this.InteractiveSearchRegion_RotRectangle_Changed);
						this._runRoi_rotRectangle.GraphicDOFEnable = (CogRectangleAffineDOFConstants.Position | CogRectangleAffineDOFConstants.Size | CogRectangleAffineDOFConstants.Rotation);
						this._runRoi_rotRectangle.Interactive = true;
						cogRecord.SubRecords.Add(new CogRecord("SearchRegion_RotRect~search Region", typeof(CogRectangleAffine), CogRecordUsageConstants.Input, false, this._runRoi_rotRectangle, "Search Region(RotRect)"));
						this._runRoi_rotRectangle.DraggingStopped += new CogDraggingStoppedEventHandler(this.InteractiveSearchRegion_RotRectangle_DraggingStopped);
						this._runRoi_rotRectangle.Changed += new CogChangedEventHandler(this.InteractiveSearchRegion_RotRectangle_Changed);
					}
					if (this._runParam_searchRegionType == 2)
					{
						this._runRoi_circle.DraggingStopped -= new CogDraggingStoppedEventHandler(this.InteractiveSearchRegion_Circle_DraggingStopped);
						this._runRoi_circle.Changed -= new CogChangedEventHandler(this.InteractiveSearchRegion_Circle_Changed);
						this._runRoi_circle.GraphicDOFEnable = CogCircleDOFConstants.All;
						this._runRoi_circle.Interactive = true;
						cogRecord.SubRecords.Add(new CogRecord("SearchRegion_Circle~search Region", typeof(CogCircle), CogRecordUsageConstants.Input, false, this._runRoi_circle, "Search Region(Circle)"));
						this._runRoi_circle.DraggingStopped += new CogDraggingStoppedEventHandler(this.InteractiveSearchRegion_Circle_DraggingStopped);
						this._runRoi_circle.Changed += new CogChangedEventHandler(this.InteractiveSearchRegion_Circle_Changed);
					}
				}
			}
			if (((PowerPat_CurrentRunRecordConstants)base.CurrentRecordEnable_ & PowerPat_CurrentRunRecordConstants.TrainImage) > PowerPat_CurrentRunRecordConstants.None)
			{
				this._trainImageRecord = new CogRecord("TrainImage~Area", typeof(CogImage8Grey), CogRecordUsageConstants.Result, false, this._trainImage, "Train Image");
				newRecord.SubRecords.Add(this._trainImageRecord);
				if (this._trainImage != null)
				{
					// The origin can be moved and rotated but not scaled. Its handler pair ends in
					// Origin_Changed, which pushes the new origin to the native tool.
					this._originPoint.DraggingStopped -= new CogDraggingStoppedEventHandler(this.Origin_DraggingStopped);
					this._originPoint.Changed -= new CogChangedEventHandler(this.Origin_Changed);
					this._originPoint.GraphicDOFEnable = (CogCoordinateAxesDOFConstants.Position | CogCoordinateAxesDOFConstants.Rotation);
					this._originPoint.Interactive = true;
					this._trainImageRecord.SubRecords.Add(new CogRecord("PointOrigin~origin", typeof(CogCoordinateAxes), CogRecordUsageConstants.Input, false, this._originPoint, "Origin Point"));
					this._originPoint.DraggingStopped += new CogDraggingStoppedEventHandler(this.Origin_DraggingStopped);
					this._originPoint.Changed += new CogChangedEventHandler(this.Origin_Changed);
					// Only the include shape selected by _modelParam_roiShape is shown and
					// editable.
					if (this._modelParam_roiShape == 0)
					{
						this._modelRoi_include_rotRectangle.DraggingStopped -= new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_RotRectangle_DraggingStopped);
						this._modelRoi_include_rotRectangle.Changed -= new CogChangedEventHandler(this.InteractiveModelRegion_RotRectangle_Changed);
						this._modelRoi_include_rotRectangle.GraphicDOFEnable = (CogRectangleAffineDOFConstants.Position | CogRectangleAffineDOFConstants.Size | CogRectangleAffineDOFConstants.Rotation);
						this._modelRoi_include_rotRectangle.Interactive = true;
						this._trainImageRecord.SubRecords.Add(new CogRecord("TrainRegion_Roi_Rotation_**Include**", typeof(CogRectangleAffine), CogRecordUsageConstants.Input, false, this._modelRoi_include_rotRectangle, "Train Roi RotRect（Include）"));
						// Only DraggingStopped is re-attached; that handler attaches Changed once
						// the first drag ends.
						this._modelRoi_include_rotRectangle.DraggingStopped += new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_RotRectangle_DraggingStopped);
					}
					else
					{
						this._modelRoi_include_circle.DraggingStopped -= new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_Circle_DraggingStopped);
						this._modelRoi_include_circle.Changed -= new CogChangedEventHandler(this.InteractiveModelRegion_Circle_Changed);
						this._modelRoi_include_circle.GraphicDOFEnable = (CogCircleDOFConstants.Position | CogCircleDOFConstants.Size);
						this._modelRoi_include_circle.Interactive = true;
						this._trainImageRecord.SubRecords.Add(new CogRecord("TrainRegion_Roi_Circle_**Include**", typeof(CogCircle), CogRecordUsageConstants.Input, false, this._modelRoi_include_circle, "Train Roi Circle（Include）"));
						this._modelRoi_include_circle.DraggingStopped += new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_Circle_DraggingStopped);
					}
					// Exclude regions are drawn orange and dash-dot to set them apart from the
					// include region. They share the include-region handlers, so editing one also
					// invalidates training.
					for (int i = 0; i < this._modelRoi_exclude_rotRectangle.Count; i++)
					{
						this._modelRoi_exclude_rotRectangle[i].DraggingStopped -= new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_RotRectangle_DraggingStopped);
						this._modelRoi_exclude_rotRectangle[i].Changed -= new CogChangedEventHandler(this.InteractiveModelRegion_RotRectangle_Changed);
						this._modelRoi_exclude_rotRectangle[i].GraphicDOFEnable = (CogRectangleAffineDOFConstants.Position | CogRectangleAffineDOFConstants.Size | CogRectangleAffineDOFConstants.Rotation);
						this._modelRoi_exclude_rotRectangle[i].Interactive = true;
						this._modelRoi_exclude_rotRectangle[i].Color = CogColorConstants.Orange;
						this._modelRoi_exclude_rotRectangle[i].DragColor = CogColorConstants.Orange;
						this._modelRoi_exclude_rotRectangle[i].LineStyle = CogGraphicLineStyleConstants.DashDot;
						// The index is appended so every exclude record has a distinct name, for
						// example the exclude record with index 1.
						string recordName = "TrainRegion_Roi_Rotation_**Exclude**" + Convert.ToString(i);
						this._trainImageRecord.SubRecords.Add(new CogRecord(recordName, typeof(CogRectangleAffine), CogRecordUsageConstants.Input, false, this._modelRoi_exclude_rotRectangle[i], recordName));
						this._modelRoi_exclude_rotRectangle[i].DraggingStopped += new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_RotRectangle_DraggingStopped);
					}
					for (int j = 0; j < this._modelRoi_exclude_circle.Count; j++)
					{
						this._modelRoi_exclude_circle[j].DraggingStopped -= new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_Circle_DraggingStopped);
						this._modelRoi_exclude_circle[j].Changed -= new CogChangedEventHandler(this.InteractiveModelRegion_Circle_Changed);
						this._modelRoi_exclude_circle[j].GraphicDOFEnable = CogCircleDOFConstants.All;
						this._modelRoi_exclude_circle[j].Interactive = true;
						this._modelRoi_exclude_circle[j].Color = CogColorConstants.Orange;
						this._modelRoi_exclude_circle[j].DragColor = CogColorConstants.Orange;
						this._modelRoi_exclude_circle[j].LineStyle = CogGraphicLineStyleConstants.DashDot;
						string recordName = "TrainRegion_Roi_Circle_**Exclude**" + Convert.ToString(j);
						this._trainImageRecord.SubRecords.Add(new CogRecord(recordName, typeof(CogCircle), CogRecordUsageConstants.Input, false, this._modelRoi_exclude_circle[j], recordName));
						this._modelRoi_exclude_circle[j].DraggingStopped += new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_Circle_DraggingStopped);
					}
					// Contours are drawn only for a trained model; an untrained tool shows the
					// regions alone.
					bool trained = this._trained;
					if (trained)
					{
						if (this._display_train_coarseContour && this._coarseModel_displayPoints != null)
						{
							CogGraphicCollection cogGraphicCollection = new CogGraphicCollection();
							// The list holds interleaved x,y values. For example [5,7,9,11] gives
							// markers at (5,7) and (9,11); with an odd count the integer division
							// drops the last value.
							for (int k = 0; k < this._coarseModel_displayPoints.Count / 2; k++)
							{
								CogPointMarker cogPointMarker = new CogPointMarker();
								// The marker space name is "*" because the contour coordinates
								// come from the native model, not from the image's selected space.
								cogPointMarker.SelectedSpaceName = "*";
								cogPointMarker.X = (double)this._coarseModel_displayPoints[k * 2];
								cogPointMarker.Y = (double)this._coarseModel_displayPoints[k * 2 + 1];
								cogPointMarker.GraphicDOFEnable = CogPointMarkerDOFConstants.None;
								cogPointMarker.Interactive = false;
								cogPointMarker.Color = CogColorConstants.Yellow;
								cogGraphicCollection.Add(cogPointMarker);
							}
							this._trainImageRecord.SubRecords.Add(new CogRecord("CoarseEdgeModelContour~CoarseEdgeModel", cogGraphicCollection.GetType(), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, cogGraphicCollection, ""));
						}
						if (this._display_train_fineContour && this._fineModel_displayPoints != null)
						{
							CogGraphicCollection cogGraphicCollection2 = new CogGraphicCollection();
							for (int l = 0; l < this._fineModel_displayPoints.Count / 2; l++)
							{
								CogPointMarker cogPointMarker2 = new CogPointMarker();
								cogPointMarker2.SelectedSpaceName = "*";
								cogPointMarker2.X = (double)this._fineModel_displayPoints[l * 2];
								cogPointMarker2.Y = (double)this._fineModel_displayPoints[l * 2 + 1];
								cogPointMarker2.GraphicDOFEnable = CogPointMarkerDOFConstants.None;
								cogPointMarker2.Interactive = false;
								cogPointMarker2.Color = CogColorConstants.Green;
								cogGraphicCollection2.Add(cogPointMarker2);
							}
							this._trainImageRecord.SubRecords.Add(new CogRecord("FineEdgeModelContour~FineEdgeModel", cogGraphicCollection2.GetType(), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, cogGraphicCollection2, ""));
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the last-run display from the current Result: a coordinate frame, a cross, the
		/// matched region and contour points for each found item.
		/// </summary>
		protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
		{
			// Everything is gated on the OutputImages bit; without it the last-run record stays
			// empty.
			if (((PowerPat_LastRunRecordConstants)base.LastRunRecordEnable_ & PowerPat_LastRunRecordConstants.OutputImages) > PowerPat_LastRunRecordConstants.None)
			{
				CogRecord cogRecord = new CogRecord("InputImage~Area", typeof(CogImage8Grey), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, this._inputImage, "InputImage");
				newRecord.SubRecords.Add(cogRecord);
				// Overlays need an input image, a non-zero current-record mask and a trained tool.
				// Otherwise only the bare image is recorded.
				if (this._inputImage != null && (PowerPat_CurrentRunRecordConstants)base.CurrentRecordEnable_ > PowerPat_CurrentRunRecordConstants.None && this._trained)
				{
					if (this.Result != null && this.Result != null)
					{
						for (int i = 0; i < this.Result.Count; i++)
						{
							bool display_run_coordinate = this._display_run_coordinate;
							if (display_run_coordinate)
							{
								// PointRad is used directly as the axes rotation, so it is taken
								// as radians in the input image's selected space.
								CogCoordinateAxes cogCoordinateAxes = new CogCoordinateAxes();
								cogCoordinateAxes.OriginX = this.Result[i].PointX;
								cogCoordinateAxes.OriginY = this.Result[i].PointY;
								cogCoordinateAxes.Rotation = this.Result[i].PointRad;
								cogCoordinateAxes.Color = CogColorConstants.Green;
								cogCoordinateAxes.SelectedSpaceName = this.InputImage.SelectedSpaceName;
								cogCoordinateAxes.GraphicDOFEnable = CogCoordinateAxesDOFConstants.None;
								string recordName = "Result_Coordinate_" + i.ToString();
								cogRecord.SubRecords.Add(new CogRecord(recordName, typeof(CogCoordinateAxes), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, cogCoordinateAxes, recordName));
							}
							bool display_run_origin = this._display_run_origin;
							if (display_run_origin)
							{
								CogPointMarker cogPointMarker = new CogPointMarker();
								cogPointMarker.X = this.Result[i].PointX;
								cogPointMarker.Y = this.Result[i].PointY;
								cogPointMarker.GraphicType = CogPointMarkerGraphicTypeConstants.Cross;
								cogPointMarker.Color = CogColorConstants.Green;
								cogPointMarker.SelectedSpaceName = this.InputImage.SelectedSpaceName;
								cogPointMarker.GraphicDOFEnable = CogPointMarkerDOFConstants.None;
								cogPointMarker.Interactive = false;
								string recordName = "Result_Translation_" + i.ToString();
								cogRecord.SubRecords.Add(new CogRecord(recordName, typeof(CogPointMarker), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, cogPointMarker, recordName));
							}
							bool display_run_roi = this._display_run_roi;
							if (display_run_roi)
							{
								string recordName = "Result_Roi_" + i.ToString();
								// The result region type follows the model's include shape, not
								// the search region type. A null region for the item is skipped.
								if (this._modelParam_roiShape == 0)
								{
									if (this.Result[i].ROI_Rect != null)
									{
										// The result's own shape object is made non-editable and
										// green in place, so later readers of that Result item see
										// these settings.
										this.Result[i].ROI_Rect.GraphicDOFEnable = CogRectangleAffineDOFConstants.None;
										this.Result[i].ROI_Rect.Color = CogColorConstants.Green;
										cogRecord.SubRecords.Add(new CogRecord(recordName, typeof(CogRectangleAffine), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, this.Result[i].ROI_Rect, recordName));
									}
								}
								else
								{
									if (this.Result[i].ROI_Circle != null)
									{
										this.Result[i].ROI_Circle.GraphicDOFEnable = CogEllipseDOFConstants.None;
										this.Result[i].ROI_Circle.Color = CogColorConstants.Green;
										cogRecord.SubRecords.Add(new CogRecord(recordName, typeof(CogCircle), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, this.Result[i].ROI_Circle, recordName));
									}
								}
							}
							// Contour graphics come ready-made from the result item and are added
							// without copying.
							if (this._display_run_contour && this.Result[i].DisplayContourPoints != null)
							{
								int count = this.Result[i].DisplayContourPoints.Count;
								CogGraphicCollection cogGraphicCollection = new CogGraphicCollection();
								for (int j = 0; j < count; j++)
								{
									cogGraphicCollection.Add(this.Result[i].DisplayContourPoints[j]);
								}
								CogRecord cogRecord2 = new CogRecord("Result_Shape~Result Shapes", cogGraphicCollection.GetType(), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, cogGraphicCollection, "");
								cogRecord.SubRecords.Add(cogRecord2);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Reports Error without calling the native code when there is no input image, no native
		/// handle or no trained model.
		/// </summary>
		protected override CogToolResultConstants InternalRun(ref string message)
		{
			bool notReady = this._inputImage == null || !this._toolPtrValid || !this._trained;
			CogToolResultConstants result;
			if (notReady)
			{
				result = CogToolResultConstants.Error;
			}
			else
			{
				BasicFunctions.DALRENO_ConfigDumpFile();
				// The native side reads pixels straight from the image's memory through the
				// address and stride in this structure.
				DalreNo_Structure_Image grayImg = this.ConvertCogImg2ELLEVELImg(this._inputImage);
				// The operator gets the native handle, the grey image, both search shapes and both
				// include shapes. It picks between each pair using the passed type values, and its
				// returned results replace _result outright, bypassing the Result setter.
				this._result = this._operator.Execute(this._toolHandle, grayImg, this._inputImage, this._runParam_searchRegionType, this._runRoi_rotRectangle, this._runRoi_circle, this._modelParam_roiShape, this._modelRoi_include_rotRectangle, this._modelRoi_include_circle);
				// 16386 is SfResult (16384) with bit 2.
				base.OnChanged(16386L);
				message = this._result.Message;
				// Any non-empty message from the operator turns the run into Error; otherwise it
				// is Accept.
				if (message == "")
				{
					result = CogToolResultConstants.Accept;
				}
				else
				{
					result = CogToolResultConstants.Error;
				}
			}
			return result;
		}

		/// <summary>
		/// Turns a non-zero native status into an exception whose message is the code. For example,
		/// a return of 3 throws Exception("3"); 0 returns quietly.
		/// </summary>
		private void CheckFunction(int i)
		{
			if (i != 0)
			{
				throw new Exception(Convert.ToString(i));
			}
		}

		/// <summary>
		/// _toolPtrValid is cleared first and set only after a successful init. If CheckFunction
		/// throws, the flag stays false and InternalRun reports Error.
		/// </summary>
		private void InitializeToolPtr()
		{
			this._toolPtrValid = false;
			WelmeFen.DalreNo_Structure_ToolPtr dalreNo_Structure_ToolPtr = default(WelmeFen.DalreNo_Structure_ToolPtr);
			dalreNo_Structure_ToolPtr.Type = WelmeFen.DalreNo_Enum_ToolType.EdgePatternTool;
			this.CheckFunction(BasicFunctions.DalreNo_Function_InitializeTool(ref dalreNo_Structure_ToolPtr));
			this._toolHandle = dalreNo_Structure_ToolPtr.ToolHandle;
			this._toolPtrValid = true;
		}

		/// <summary>
		/// Converts the selected include shape into the native region structure. It throws
		/// PowerPatToolException when there is no train image or the selected shape is null.
		/// </summary>
		private WelmeFen.DalreNo_Structure_RegionTypeAndParam ConfigTrainRoiFromCogGeometry()
		{
			if (this._trainImage == null)
			{
				throw new PowerPatToolException();
			}
			WelmeFen.DalreNo_Structure_RegionTypeAndParam result = default(WelmeFen.DalreNo_Structure_RegionTypeAndParam);
			// IsAdded 1 marks this as the include region; the exclude regions use 0.
			result.IsAdded = 1;
			// The transform maps from the train image's selected space into the "#" space, so the
			// native side gets coordinates in that space, whatever space the image is displayed
			// in.
			CogTransform2DLinear cogTransform2DLinear = this._trainImage.GetTransform("#", this._trainImage.SelectedSpaceName) as CogTransform2DLinear;
			if (this._modelParam_roiShape == 0)
			{
				if (this._modelRoi_include_rotRectangle == null)
				{
					throw new PowerPatToolException();
				}
				CogRectangleAffine cogRectangleAffine = this._modelRoi_include_rotRectangle.MapLinear(cogTransform2DLinear, 0);
				result.Type = WelmeFen.DalreNo_Enum_RegionType.RotRectangle;
				result.RotRectangleParam.CenterX = (float)cogRectangleAffine.CenterX;
				result.RotRectangleParam.CenterY = (float)cogRectangleAffine.CenterY;
				result.RotRectangleParam.Width = (float)cogRectangleAffine.SideXLength;
				result.RotRectangleParam.Height = (float)cogRectangleAffine.SideYLength;
				// Rotation is converted from radians to degrees. For example, π/6 becomes 30.
				result.RotRectangleParam.Angle = (float)(cogRectangleAffine.Rotation * 180.0 / 3.141592653589793);
				result.RotRectangleParam.skewAngle = 0f;
			}
			else
			{
				if (this._modelRoi_include_circle == null)
				{
					throw new PowerPatToolException();
				}
				CogEllipse cogEllipse = this._modelRoi_include_circle.MapLinear(cogTransform2DLinear, 0);
				result.Type = WelmeFen.DalreNo_Enum_RegionType.Circle;
				result.CircleParam.CenterX = (float)cogEllipse.CenterX;
				result.CircleParam.CenterY = (float)cogEllipse.CenterY;
				// Mapping a circle through a linear transform can give an ellipse, so the radius
				// is the mean of both axes. For example, RadiusX 10 and RadiusY 12 give 11.
				result.CircleParam.Radius = (float)(cogEllipse.RadiusX + cogEllipse.RadiusY) / 2f;
				result.CircleParam.StartAngle = 0f;
				result.CircleParam.AngleRange = 360f;
			}
			return result;
		}

		/// <summary>
		/// Builds the exclude regions with the same mapping as the include region: rectangles
		/// first, then circles. It reads _trainImage without a check, so it needs a train image.
		/// </summary>
		private List<WelmeFen.DalreNo_Structure_RegionTypeAndParam> ConfigTrainExcludeRoisFromCogGeometry()
		{
			List<WelmeFen.DalreNo_Structure_RegionTypeAndParam> list = new List<WelmeFen.DalreNo_Structure_RegionTypeAndParam>();
			CogTransform2DLinear cogTransform2DLinear = this._trainImage.GetTransform("#", this._trainImage.SelectedSpaceName) as CogTransform2DLinear;
			if (this._modelRoi_exclude_rotRectangle != null)
			{
				for (int i = 0; i < this._modelRoi_exclude_rotRectangle.Count; i++)
				{
					CogRectangleAffine cogRectangleAffine = this._modelRoi_exclude_rotRectangle[i].MapLinear(cogTransform2DLinear, 0);
					WelmeFen.DalreNo_Structure_RegionTypeAndParam rectangleRegion = default(WelmeFen.DalreNo_Structure_RegionTypeAndParam);
					rectangleRegion.Type = WelmeFen.DalreNo_Enum_RegionType.RotRectangle;
					rectangleRegion.IsAdded = 0;
					rectangleRegion.RotRectangleParam.CenterX = (float)cogRectangleAffine.CenterX;
					rectangleRegion.RotRectangleParam.CenterY = (float)cogRectangleAffine.CenterY;
					rectangleRegion.RotRectangleParam.Width = (float)cogRectangleAffine.SideXLength;
					rectangleRegion.RotRectangleParam.Height = (float)cogRectangleAffine.SideYLength;
					rectangleRegion.RotRectangleParam.Angle = (float)(cogRectangleAffine.Rotation * 180.0 / 3.141592653589793);
					list.Add(rectangleRegion);
				}
			}
			if (this._modelRoi_exclude_circle != null)
			{
				for (int j = 0; j < this._modelRoi_exclude_circle.Count; j++)
				{
					CogEllipse cogEllipse = this._modelRoi_exclude_circle[j].MapLinear(cogTransform2DLinear, 0);
					WelmeFen.DalreNo_Structure_RegionTypeAndParam circleRegion = default(WelmeFen.DalreNo_Structure_RegionTypeAndParam);
					circleRegion.Type = WelmeFen.DalreNo_Enum_RegionType.Circle;
					circleRegion.IsAdded = 0;
					circleRegion.CircleParam.CenterX = (float)cogEllipse.CenterX;
					circleRegion.CircleParam.CenterY = (float)cogEllipse.CenterY;
					circleRegion.CircleParam.Radius = (float)(cogEllipse.RadiusX + cogEllipse.RadiusY) / 2f;
					circleRegion.CircleParam.StartAngle = 0f;
					circleRegion.CircleParam.AngleRange = 360f;
					list.Add(circleRegion);
				}
			}
			return list;
		}

		/// <summary>
		/// Restores a previously trained model into the native handle from the managed lists,
		/// without retraining. The include region is rebuilt from the current shapes, so
		/// ConfigTrainRoiFromCogGeometry's preconditions hold here too.
		/// </summary>
		private unsafe void ConfigToolModel()
		{
			// Only the probe and both dipole lists are tested. The display-point, field-array and
			// index lists are read without null checks, so they must be set whenever these three
			// are.
			if (this._coarseModel_probes != null && this._coarseModel_probes.Count > 0 && this._fineModel_dipoles_low != null && this._fineModel_dipoles_low.Count > 0 && this._fineModel_dipoles_high != null && this._fineModel_dipoles_high.Count > 0)
			{
				WelmeFen.DalreNo_Structure_ToolPtr dalreNo_Structure_ToolPtr = default(WelmeFen.DalreNo_Structure_ToolPtr);
				dalreNo_Structure_ToolPtr.Type = WelmeFen.DalreNo_Enum_ToolType.EdgePatternTool;
				dalreNo_Structure_ToolPtr.ToolHandle = this._toolHandle;
				WelmeFen.DalreNo_Structure_RegionTypeAndParam region = this.ConfigTrainRoiFromCogGeometry();
				long modelPtr_probes = 0L;
				long modelPtr_displayPoints = 0L;
				long modelPtr_fieldArray_low = 0L;
				long modelPtr_fieldArray_high = 0L;
				long modelPtr_dipoleIndices_low = 0L;
				long modelPtr_dipoleIndices_high = 0L;
				long modelPtr_dipoles_low = 0L;
				long modelPtr_dipoles_high = 0L;
				long modelPtr_fineModelDisplayPoints = 0L;
				// The native call receives raw addresses of these arrays, so they are pinned until
				// SetModel returns; a collection cannot move them meanwhile.
				WelmeFen.DalreNo_Structure_EdgePatternNewTool_Probe[] probes = this._coarseModel_probes.ToArray();
				int[] displayPoints = this._coarseModel_displayPoints.ToArray();
				int[] fieldArrayLow = this._fineModel_fieldArray_low.ToArray();
				int[] fieldArrayHigh = this._fineModel_fieldArray_high.ToArray();
				int[] dipoleIndicesLow = this._fineModel_dipoleIndices_low.ToArray();
				int[] dipoleIndicesHigh = this._fineModel_dipoleIndices_high.ToArray();
				WelmeFen.DalreNo_Structure_EdgePatternNewTool_Dipole[] dipolesLow = this._fineModel_dipoles_low.ToArray();
				WelmeFen.DalreNo_Structure_EdgePatternNewTool_Dipole[] dipolesHigh = this._fineModel_dipoles_high.ToArray();
				int[] fineModelDisplayPoints = this._fineModel_displayPoints.ToArray();
				fixed (WelmeFen.DalreNo_Structure_EdgePatternNewTool_Probe* pinnedProbes = probes)
				fixed (WelmeFen.DalreNo_Structure_EdgePatternNewTool_Dipole* pinnedDipolesLow = dipolesLow, pinnedDipolesHigh = dipolesHigh)
				fixed (int* pinnedDisplayPoints = displayPoints, pinnedFieldArrayLow = fieldArrayLow, pinnedFieldArrayHigh = fieldArrayHigh, pinnedDipoleIndicesLow = dipoleIndicesLow, pinnedDipoleIndicesHigh = dipoleIndicesHigh, pinnedFineModelDisplayPoints = fineModelDisplayPoints)
				{
					modelPtr_probes = (long)pinnedProbes;
					modelPtr_displayPoints = (long)pinnedDisplayPoints;
					modelPtr_fieldArray_low = (long)pinnedFieldArrayLow;
					modelPtr_fieldArray_high = (long)pinnedFieldArrayHigh;
					modelPtr_dipoleIndices_low = (long)pinnedDipoleIndicesLow;
					modelPtr_dipoleIndices_high = (long)pinnedDipoleIndicesHigh;
					modelPtr_dipoles_low = (long)pinnedDipolesLow;
					modelPtr_dipoles_high = (long)pinnedDipolesHigh;
					modelPtr_fineModelDisplayPoints = (long)pinnedFineModelDisplayPoints;
					// The native call takes a byte flag, so the bool is mirrored into
					// _fineModel_autoEdgeThreshold before the call.
					bool autoEdgeThreshold = this._autoEdgeThreshold;
					if (autoEdgeThreshold)
					{
						this._fineModel_autoEdgeThreshold = 1;
					}
					else
					{
						this._fineModel_autoEdgeThreshold = 0;
					}
					// The display-point counts are halved because each point takes two ints. For
					// example, 8 stored values pass a count of 4.
					WelmeFen.EdgePatternNewFunctions.DalreNo_Function_EdgePatternNew_SetModel(dalreNo_Structure_ToolPtr, modelPtr_probes, this._coarseModel_probes.Count, this._coarseModel_granularity, this._coarseModel_centerPX, this._coarseModel_centerPY, modelPtr_displayPoints, this._coarseModel_displayPoints.Count / 2, modelPtr_fieldArray_low, this._fineModel_fieldArray_rows_low, this._fineModel_fieldArray_cols_low, modelPtr_fieldArray_high, this._fineModel_fieldArray_rows_high, this._fineModel_fieldArray_cols_high, modelPtr_dipoleIndices_low, this._fineModel_dipoleIndices_rows_low, this._fineModel_dipoleIndices_cols_low, modelPtr_dipoleIndices_high, this._fineModel_dipoleIndices_rows_high, this._fineModel_dipoleIndices_cols_high, modelPtr_dipoles_low, this._fineModel_dipoles_low.Count, modelPtr_dipoles_high, this._fineModel_dipoles_high.Count, this._fineModel_leftTopCornerX, this._fineModel_leftTopCornerY, this._fineModel_ratio, this._fineModel_offsetXLow2High, this._fineModel_offsetYLow2High, region, modelPtr_fineModelDisplayPoints, this._fineModel_displayPoints.Count / 2, this._fineModel_autoEdgeThreshold, this._edgeThreshold, this._fineModel_autoEdgeThresholdLow, this._fineModel_autoEdgeThresholdHigh);
				}
				// The flag is set true after the call regardless of any status from SetModel,
				// which is not checked.
				this._trained = true;
				base.OnChanged(128L);
			}
			else
			{
				// Missing or empty model data means the tool cannot run until Train is called.
				this._trained = false;
			}
		}

		/// <summary>
		/// Defaults: angles -90 to 90 (degrees, as ConfigToolRunParam passes them on), scale 0.85
		/// to 1.15, at most one match, a minimum score of 0.85 and an overlap ratio of 0.8. The
		/// search region type starts at 0, meaning no search shape.
		/// </summary>
		private void InitializeRunParams()
		{
			this._runParam_angleMin = -90.0;
			this._runParam_angleMax = 90.0;
			this._runParam_scaleMin = 0.85;
			this._runParam_scaleMax = 1.15;
			this._runParam_polarity = false;
			this._runParam_searchRegionType = 0;
			this._runParam_searchNumberMax = 1;
			this._runParam_scoreMin = 0.85;
			this._ramParam_overlapRatio = 0.8;
			base.OnChanged(SfRunParamChanged);
		}

		private void LogFunction(long s)
		{
		}

		/// <summary>
		/// Sends the whole run-parameter block in one call. It is skipped while _toolHandle is 0,
		/// so calling it before InitializeToolPtr is a no-op.
		/// </summary>
		public unsafe void ConfigToolRunParam()
		{
			if (this._toolHandle != 0L)
			{
				BasicFunctions.LogFunctions logFunctions = new BasicFunctions.LogFunctions(this.LogFunction);
				WelmeFen.DalreNo_Structure_ToolPtr dalreNo_Structure_ToolPtr = default(WelmeFen.DalreNo_Structure_ToolPtr);
				dalreNo_Structure_ToolPtr.Type = WelmeFen.DalreNo_Enum_ToolType.EdgePatternTool;
				dalreNo_Structure_ToolPtr.ToolHandle = this._toolHandle;
				WelmeFen.DalreNo_Structure_EdgePatternNewTool_Parameter dalreNo_Structure_EdgePatternNewTool_Parameter = default(WelmeFen.DalreNo_Structure_EdgePatternNewTool_Parameter);
				dalreNo_Structure_EdgePatternNewTool_Parameter.AngleLow = (float)this._runParam_angleMin;
				dalreNo_Structure_EdgePatternNewTool_Parameter.AngleHigh = (float)this._runParam_angleMax;
				dalreNo_Structure_EdgePatternNewTool_Parameter.ScaleLow = (float)this._runParam_scaleMin;
				dalreNo_Structure_EdgePatternNewTool_Parameter.ScaleHigh = (float)this._runParam_scaleMax;
				dalreNo_Structure_EdgePatternNewTool_Parameter.MaxSearchNumber = this._runParam_searchNumberMax;
				dalreNo_Structure_EdgePatternNewTool_Parameter.ScoreThreshold = (float)this._runParam_scoreMin;
				dalreNo_Structure_EdgePatternNewTool_Parameter.OverlapRatio = (float)this._ramParam_overlapRatio;
				dalreNo_Structure_EdgePatternNewTool_Parameter.UsePolarity = this._runParam_polarity;
				dalreNo_Structure_EdgePatternNewTool_Parameter.MaxSearchTime = (int)this._runParam_maxTime;
				// ParamChanged 1 with OriginChanged 0 has the native side take these parameters
				// and leave the origin alone. ConfigToolOrigin uses the opposite pair.
				dalreNo_Structure_EdgePatternNewTool_Parameter.ParamChanged = 1;
				dalreNo_Structure_EdgePatternNewTool_Parameter.Origin = default(WelmeFen.DalreNo_Structure_Radial);
				dalreNo_Structure_EdgePatternNewTool_Parameter.OriginChanged = 0;
				long inParamPtr = 0L;
				// The native call gets the address of a local struct, which is valid only for the
				// duration of the call.
				inParamPtr = (long)(&dalreNo_Structure_EdgePatternNewTool_Parameter);
				this.CheckFunction(BasicFunctions.DalreNo_Function_SetToolParameter(dalreNo_Structure_ToolPtr, inParamPtr, logFunctions));
			}
		}

		/// <summary>
		/// Sends the origin position and direction. It needs both a native handle and a train
		/// image, because the transform comes from the train image.
		/// </summary>
		public unsafe void ConfigToolOrigin()
		{
			if (!(this._toolHandle == 0L || this._trainImage == null))
			{
				BasicFunctions.LogFunctions logFunctions = new BasicFunctions.LogFunctions(this.LogFunction);
				WelmeFen.DalreNo_Structure_ToolPtr dalreNo_Structure_ToolPtr = default(WelmeFen.DalreNo_Structure_ToolPtr);
				dalreNo_Structure_ToolPtr.Type = WelmeFen.DalreNo_Enum_ToolType.EdgePatternTool;
				dalreNo_Structure_ToolPtr.ToolHandle = this._toolHandle;
				// The transform maps from the origin's own selected space into the train image's
				// "*" space.
				CogTransform2DLinear cogTransform2DLinear = this._trainImage.GetTransform("*", this._originPoint.SelectedSpaceName) as CogTransform2DLinear;
				double output_x = 0.0;
				double output_y = 0.0;
				double axisPointX = 0.0;
				double axisPointY = 0.0;
				// A second point one unit along the origin's rotation is mapped as well, so the
				// direction survives a transform that rotates or flips. For example, origin
				// (10,20) at rotation 0 gives (11,20).
				double x = Math.Cos(this._originPoint.Rotation) + this._originPoint.OriginX;
				double y = Math.Sin(this._originPoint.Rotation) + this._originPoint.OriginY;
				cogTransform2DLinear.MapPoint(this._originPoint.OriginX, this._originPoint.OriginY, out output_x, out output_y);
				cogTransform2DLinear.MapPoint(x, y, out axisPointX, out axisPointY);
				WelmeFen.DalreNo_Structure_EdgePatternNewTool_Parameter dalreNo_Structure_EdgePatternNewTool_Parameter = default(WelmeFen.DalreNo_Structure_EdgePatternNewTool_Parameter);
				dalreNo_Structure_EdgePatternNewTool_Parameter.ParamChanged = 0;
				dalreNo_Structure_EdgePatternNewTool_Parameter.Origin = default(WelmeFen.DalreNo_Structure_Radial);
				// The start point is shifted by half a pixel. For example, a mapped origin at
				// (10,20) is sent as (9.5,19.5).
				dalreNo_Structure_EdgePatternNewTool_Parameter.Origin.StartPoint.X = (float)output_x - 0.5f;
				dalreNo_Structure_EdgePatternNewTool_Parameter.Origin.StartPoint.Y = (float)output_y - 0.5f;
				// The angle is recomputed from the two mapped points and converted to degrees.
				// With the example above and an identity transform, atan2(0,1) gives 0°.
				dalreNo_Structure_EdgePatternNewTool_Parameter.Origin.Angle = (float)(Math.Atan2(axisPointY - output_y, axisPointX - output_x) * 180.0 / 3.141592653589793);
				dalreNo_Structure_EdgePatternNewTool_Parameter.OriginChanged = 1;
				long inParamPtr = 0L;
				inParamPtr = (long)(&dalreNo_Structure_EdgePatternNewTool_Parameter);
				this.CheckFunction(BasicFunctions.DalreNo_Function_SetToolParameter(dalreNo_Structure_ToolPtr, inParamPtr, logFunctions));
			}
		}

		/// <summary>
		/// Ends a drag on a model-region rectangle by arming Changed for the next change
		/// notification. The shape's DraggingStopped subscription is removed at the same time.
		/// </summary>
		private void InteractiveModelRegion_RotRectangle_DraggingStopped(object sender, CogDraggingEventArgs e)
		{
			(sender as CogRectangleAffine).DraggingStopped -= new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_RotRectangle_DraggingStopped);
			(sender as CogRectangleAffine).Changed += new CogChangedEventHandler(this.InteractiveModelRegion_RotRectangle_Changed);
		}

		/// <summary>
		/// Handles the change that follows a finished drag, so a drag invalidates training once
		/// rather than on every step. It re-arms DraggingStopped. 129 is SfModelParamChanged (128)
		/// with bit 1.
		/// </summary>
		private void InteractiveModelRegion_RotRectangle_Changed(object sender, CogChangedEventArgs e)
		{
			(sender as CogRectangleAffine).Changed -= new CogChangedEventHandler(this.InteractiveModelRegion_RotRectangle_Changed);
			(sender as CogRectangleAffine).DraggingStopped += new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_RotRectangle_DraggingStopped);
			this._trained = false;
			base.OnChanged(129L);
		}

		/// <summary>
		/// For circles, training is already invalidated here when the drag stops, not in the
		/// Changed handler as with rectangles.
		/// </summary>
		private void InteractiveModelRegion_Circle_DraggingStopped(object sender, CogDraggingEventArgs e)
		{
			(sender as CogCircle).DraggingStopped -= new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_Circle_DraggingStopped);
			(sender as CogCircle).Changed += new CogChangedEventHandler(this.InteractiveModelRegion_Circle_Changed);
			this._trained = false;
			base.OnChanged(129L);
		}

		/// <summary>
		/// Only swaps the circle back to waiting for the next drag end.
		/// </summary>
		private void InteractiveModelRegion_Circle_Changed(object sender, CogChangedEventArgs e)
		{
			(sender as CogCircle).Changed -= new CogChangedEventHandler(this.InteractiveModelRegion_Circle_Changed);
			(sender as CogCircle).DraggingStopped += new CogDraggingStoppedEventHandler(this.InteractiveModelRegion_Circle_DraggingStopped);
		}

		/// <summary>
		/// The sender is checked with as, so an event from a non-rectangle is ignored.
		/// </summary>
		private void InteractiveSearchRegion_RotRectangle_DraggingStopped(object sender, CogDraggingEventArgs e)
		{
			CogRectangleAffine cogRectangleAffine = sender as CogRectangleAffine;
			if (cogRectangleAffine != null)
			{
				cogRectangleAffine.DraggingStopped -= new CogDraggingStoppedEventHandler(this.InteractiveSearchRegion_RotRectangle_DraggingStopped);
				cogRectangleAffine.Changed += new CogChangedEventHandler(this.InteractiveSearchRegion_RotRectangle_Changed);
			}
		}

		private void InteractiveSearchRegion_RotRectangle_Changed(object sender, CogChangedEventArgs e)
		{
			CogRectangleAffine cogRectangleAffine = sender as CogRectangleAffine;
			if (cogRectangleAffine != null)
			{
				// Failures while swapping handlers are ignored, so the change event below still
				// fires.
				try
				{
					cogRectangleAffine.Changed -= new CogChangedEventHandler(this.InteractiveSearchRegion_RotRectangle_Changed);
					cogRectangleAffine.DraggingStopped += new CogDraggingStoppedEventHandler(this.InteractiveSearchRegion_RotRectangle_DraggingStopped);
				}
				catch
				{
				}
				// 4097 is SfRunRegionChanged (4096) with bit 1, matching the
				// RunParam_SearchRegionType setter.
				base.OnChanged(4097L);
			}
		}

		private void InteractiveSearchRegion_Circle_DraggingStopped(object sender, CogDraggingEventArgs e)
		{
			CogCircle cogCircle = sender as CogCircle;
			if (cogCircle != null)
			{
				cogCircle.DraggingStopped -= new CogDraggingStoppedEventHandler(this.InteractiveSearchRegion_Circle_DraggingStopped);
				cogCircle.Changed += new CogChangedEventHandler(this.InteractiveSearchRegion_Circle_Changed);
			}
		}

		private void InteractiveSearchRegion_Circle_Changed(object sender, CogChangedEventArgs e)
		{
			CogCircle cogCircle = sender as CogCircle;
			if (cogCircle != null)
			{
				try
				{
					cogCircle.Changed -= new CogChangedEventHandler(this.InteractiveSearchRegion_Circle_Changed);
					cogCircle.DraggingStopped += new CogDraggingStoppedEventHandler(this.InteractiveSearchRegion_Circle_DraggingStopped);
				}
				catch
				{
				}
				base.OnChanged(4097L);
			}
		}

		private void Origin_DraggingStopped(object sender, CogDraggingEventArgs e)
		{
			if (this._originPoint != null)
			{
				this._originPoint.DraggingStopped -= new CogDraggingStoppedEventHandler(this.Origin_DraggingStopped);
				this._originPoint.Changed += new CogChangedEventHandler(this.Origin_Changed);
			}
		}

		/// <summary>
		/// Pushes the dragged origin to the native tool. A failure from ConfigToolOrigin is
		/// swallowed along with any handler-swap error, so the event below is raised either way.
		/// </summary>
		private void Origin_Changed(object sender, CogChangedEventArgs e)
		{
			if (this._originPoint != null)
			{
				try
				{
					this._originPoint.Changed -= new CogChangedEventHandler(this.Origin_Changed);
					this._originPoint.DraggingStopped += new CogDraggingStoppedEventHandler(this.Origin_DraggingStopped);
					this.ConfigToolOrigin();
				}
				catch
				{
				}
				// 66560 is SfCurrentRunRecordEnable (65536) with SfOriginChanged (1024).
				base.OnChanged(66560L);
			}
		}

		/// <summary>
		/// The native image structure covers the whole image. Stride is passed separately because a
		/// row in memory can be longer than Width.
		/// </summary>
		private WelmeFen.DalreNo_Structure_Image ConvertCogImg2ELLEVELImg(CogImage8Grey cogImg)
		{
			ICogImage8PixelMemory cogImage8PixelMemory = cogImg.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, cogImg.Width, cogImg.Height);
			return new WelmeFen.DalreNo_Structure_Image
			{
				Data = (long)cogImage8PixelMemory.Scan0,
				Type = WelmeFen.DalreNo_Enum_ImageType.Grey8,
				Width = cogImg.Width,
				Height = cogImg.Height,
				Stride = cogImage8PixelMemory.Stride
			};
		}

		/// <summary>
		/// The new rectangle goes to the exclude list, is fitted to the train image and invalidates
		/// training. 2177 is SfModelMaskChanged (2048), SfModelParamChanged (128) and bit 1.
		/// </summary>
		public void AddARotRectangleTrainRegion()
		{
			CogRectangleAffine item = new CogRectangleAffine();
			item.FitToImage(this._trainImage, 0.25, 0.25);
			this._modelRoi_exclude_rotRectangle.Add(item);
			this._trained = false;
			base.OnChanged(2177L);
		}

		/// <summary>
		/// Same as the rectangle case but appends a circle to the exclude list.
		/// </summary>
		public void AddACircleTrainRegion()
		{
			CogCircle item = new CogCircle();
			item.FitToImage(this._trainImage, 0.25, 0.25);
			this._modelRoi_exclude_circle.Add(item);
			this._trained = false;
			base.OnChanged(2177L);
		}

		/// <summary>
		/// Removes every exclude region and refits both include shapes to the train image. 3201 is
		/// SfModelMaskChanged, SfOriginChanged, SfModelParamChanged and bit 1.
		/// </summary>
		public void ResetTrainRegion()
		{
			this._modelRoi_exclude_rotRectangle.Clear();
			this._modelRoi_exclude_circle.Clear();
			this._modelRoi_include_rotRectangle.FitToImage(this._trainImage, 0.25, 0.25);
			this._modelRoi_include_circle.FitToImage(this._trainImage, 0.25, 0.25);
			this._trained = false;
			base.OnChanged(3201L);
		}

		/// <summary>
		/// Moves the active search shape into the named space. Type 0 changes nothing and raises no
		/// event.
		/// </summary>
		public void ConvertSearchRoiSpaceName(string text)
		{
			if (this._runParam_searchRegionType != 0)
			{
				if (this._runParam_searchRegionType == 1)
				{
					this._runRoi_rotRectangle.SelectedSpaceName = text;
				}
				else
				{
					if (this._runParam_searchRegionType == 2)
					{
						this._runRoi_circle.SelectedSpaceName = text;
					}
				}
				base.OnChanged(1L);
			}
		}

		/// <summary>
		/// Places the origin at the centre of the selected include shape with rotation 0, then
		/// pushes it to the native tool. 1025 is SfOriginChanged with bit 1.
		/// </summary>
		public void SetCenterOrigin()
		{
			if (this._modelParam_roiShape == 0)
			{
				if (this._modelRoi_include_rotRectangle != null)
				{
					this._originPoint.OriginX = this._modelRoi_include_rotRectangle.CenterX;
					this._originPoint.OriginY = this._modelRoi_include_rotRectangle.CenterY;
					this._originPoint.Rotation = 0.0;
				}
			}
			else
			{
				if (this._modelRoi_include_circle != null)
				{
					this._originPoint.OriginX = this._modelRoi_include_circle.CenterX;
					this._originPoint.OriginY = this._modelRoi_include_circle.CenterY;
					this._originPoint.Rotation = 0.0;
				}
			}
			this.ConfigToolOrigin();
			base.OnChanged(1025L);
		}

		/// <summary>
		/// Refits only the active search shape to the input image. Nothing happens without an image
		/// or with search type 0.
		/// </summary>
		public void FitSearchRegionInImage()
		{
			if (!(this._inputImage == null || this._runParam_searchRegionType == 0))
			{
				if (this._runParam_searchRegionType == 1)
				{
					this._runRoi_rotRectangle.FitToImage(this._inputImage, 0.25, 0.25);
				}
				else
				{
					if (this._runParam_searchRegionType == 2)
					{
						this._runRoi_circle.FitToImage(this._inputImage, 0.25, 0.25);
					}
				}
				base.OnChanged(1L);
			}
		}

		/// <summary>
		/// Trains in a fixed order: image, region reset, regions, train parameters, training, then
		/// model read-back into the managed lists. A failing step throws into the catch below,
		/// which leaves _trained unchanged and keeps the lists already rebuilt.
		/// </summary>
		public unsafe void Train()
		{
			try
			{
				BasicFunctions.LogFunctions logFunctions = new BasicFunctions.LogFunctions(this.LogFunction);
				WelmeFen.DalreNo_Structure_ToolPtr dalreNo_Structure_ToolPtr = default(WelmeFen.DalreNo_Structure_ToolPtr);
				dalreNo_Structure_ToolPtr.Type = WelmeFen.DalreNo_Enum_ToolType.EdgePatternTool;
				dalreNo_Structure_ToolPtr.ToolHandle = this._toolHandle;
				WelmeFen.DalreNo_Structure_Image inputImage = this.ConvertCogImg2ELLEVELImg(this._trainImage);
				// The train image's pixel memory becomes the native input for this training.
				this.CheckFunction(BasicFunctions.DalreNo_Function_SetInputImage(this._toolHandle, inputImage, logFunctions));
				// Clears regions from an earlier training before new ones are added, so exclude
				// regions do not pile up across calls.
				WelmeFen.EdgePatternNewFunctions.DalreNo_Function_EdgePatternNew_ResetTrainRegionParams(dalreNo_Structure_ToolPtr);
				WelmeFen.DalreNo_Structure_RegionTypeAndParam includeRegion = this.ConfigTrainRoiFromCogGeometry();
				List<WelmeFen.DalreNo_Structure_RegionTypeAndParam> excludeRegions = this.ConfigTrainExcludeRoisFromCogGeometry();
				List<WelmeFen.DalreNo_Structure_RegionTypeAndParam> regionList = new List<WelmeFen.DalreNo_Structure_RegionTypeAndParam>();
				// The include region is always first, followed by rectangles then circles from the
				// exclude lists.
				regionList.Add(includeRegion);
				for (int i = 0; i < excludeRegions.Count; i++)
				{
					regionList.Add(excludeRegions[i]);
				}
				WelmeFen.DalreNo_Structure_RegionTypeAndParam[] regions = regionList.ToArray();
				this.CheckFunction(BasicFunctions.DalreNo_Function_AddRegionParams4Prepare(dalreNo_Structure_ToolPtr, 0, regions, regionList.Count, logFunctions));
				WelmeFen.DalreNo_Structure_EdgePatternNewTool_TrainParameter trainParameter = default(WelmeFen.DalreNo_Structure_EdgePatternNewTool_TrainParameter);
				bool autoEdgeThreshold = this._autoEdgeThreshold;
				if (autoEdgeThreshold)
				{
					trainParameter.AutoEdgeThreshold = 1;
				}
				else
				{
					trainParameter.AutoEdgeThreshold = 0;
				}
				// The manual threshold is sent even when auto mode is on; GetModel later writes
				// back the value the native side used.
				trainParameter.EdgeThreshold = this._edgeThreshold;
				this.CheckFunction(WelmeFen.EdgePatternNewFunctions.DalreNo_Function_EdgePatternNew_SetTrainParams(dalreNo_Structure_ToolPtr, trainParameter));
				this.CheckFunction(WelmeFen.EdgePatternNewFunctions.DalreNo_Function_EdgePatternNew_TrainATemplate(dalreNo_Structure_ToolPtr));
				long modelPtr_reserved = 0L;
				long modelPtr_probes = 0L;
				int modelHeight_probes = 0;
				long modelPtr_displayPoints = 0L;
				int modelHeight_displayPoints = 0;
				long modelPtr_fieldArray_low = 0L;
				long modelPtr_fieldArray_high = 0L;
				long modelPtr_dipoleIndices_low = 0L;
				long modelPtr_dipoleIndices_high = 0L;
				long modelPtr_dipoles_low = 0L;
				long modelPtr_dipoles_high = 0L;
				int modelHeight_dipoles_low = 0;
				int modelHeight_dipoles_high = 0;
				WelmeFen.DalreNo_Structure_RegionTypeAndParam fineModelRoiRegion = default(WelmeFen.DalreNo_Structure_RegionTypeAndParam);
				long modelPtr_fineModelDisplayPoints = 0L;
				int modelHeight_fineModelDisplayPoints = 0;
				// GetModel writes scalar results straight into the tool's fields by ref. The
				// arrays come back as native addresses with counts, and the addresses are only
				// read below.
				this.CheckFunction(WelmeFen.EdgePatternNewFunctions.DalreNo_Function_EdgePatternNew_GetModel(dalreNo_Structure_ToolPtr, ref modelPtr_reserved, ref modelPtr_probes, ref modelHeight_probes, ref this._coarseModel_granularity, ref this._coarseModel_centerPX, ref this._coarseModel_centerPY, ref modelPtr_displayPoints, ref modelHeight_displayPoints, ref modelPtr_fieldArray_low, ref this._fineModel_fieldArray_rows_low, ref this._fineModel_fieldArray_cols_low, ref modelPtr_fieldArray_high, ref this._fineModel_fieldArray_rows_high, ref this._fineModel_fieldArray_cols_high, ref modelPtr_dipoleIndices_low, ref this._fineModel_dipoleIndices_rows_low, ref this._fineModel_dipoleIndices_cols_low, ref modelPtr_dipoleIndices_high, ref this._fineModel_dipoleIndices_rows_high, ref this._fineModel_dipoleIndices_cols_high, ref modelPtr_dipoles_low, ref modelHeight_dipoles_low, ref modelPtr_dipoles_high, ref modelHeight_dipoles_high, ref this._fineModel_leftTopCornerX, ref this._fineModel_leftTopCornerY, ref this._fineModel_ratio, ref this._fineModel_offsetXLow2High, ref this._fineModel_offsetYLow2High, ref fineModelRoiRegion, ref modelPtr_fineModelDisplayPoints, ref modelHeight_fineModelDisplayPoints, ref this._fineModel_autoEdgeThreshold, ref this._edgeThreshold, ref this._fineModel_autoEdgeThresholdLow, ref this._fineModel_autoEdgeThresholdHigh));
				// Each native array is copied element by element into a new managed list. The
				// lists no longer depend on native memory, and ConfigToolModel can pin copies of
				// them later.
				WelmeFen.DalreNo_Structure_EdgePatternNewTool_Probe* ptr = (WelmeFen.DalreNo_Structure_EdgePatternNewTool_Probe*)((ulong)modelPtr_probes);
				this._coarseModel_probes = new List<WelmeFen.DalreNo_Structure_EdgePatternNewTool_Probe>();
				for (int j = 0; j < modelHeight_probes; j++)
				{
					this._coarseModel_probes.Add(ptr[j]);
				}
				int* ptr2 = (int*)((ulong)modelPtr_displayPoints);
				this._coarseModel_displayPoints = new List<int>();
				// The count is a number of points, so 2 × count ints are read. For example, a
				// count of 3 reads indices 0 to 5.
				for (int k = 0; k < modelHeight_displayPoints; k++)
				{
					this._coarseModel_displayPoints.Add(ptr2[k * 2]);
					this._coarseModel_displayPoints.Add(ptr2[k * 2 + 1]);
				}
				int* ptr3 = (int*)((ulong)modelPtr_fieldArray_low);
				this._fineModel_fieldArray_low = new List<int>();
				// Field and index arrays hold rows × cols ints. For example, 4 rows and 5 cols
				// copy 20 values.
				for (int l = 0; l < this._fineModel_fieldArray_rows_low * this._fineModel_fieldArray_cols_low; l++)
				{
					this._fineModel_fieldArray_low.Add(ptr3[l]);
				}
				int* ptr4 = (int*)((ulong)modelPtr_fieldArray_high);
				this._fineModel_fieldArray_high = new List<int>();
				for (int m = 0; m < this._fineModel_fieldArray_rows_high * this._fineModel_fieldArray_cols_high; m++)
				{
					this._fineModel_fieldArray_high.Add(ptr4[m]);
				}
				int* ptr5 = (int*)((ulong)modelPtr_dipoleIndices_low);
				this._fineModel_dipoleIndices_low = new List<int>();
				for (int n = 0; n < this._fineModel_dipoleIndices_rows_low * this._fineModel_dipoleIndices_cols_low; n++)
				{
					this._fineModel_dipoleIndices_low.Add(ptr5[n]);
				}
				int* ptr6 = (int*)((ulong)modelPtr_dipoleIndices_high);
				this._fineModel_dipoleIndices_high = new List<int>();
				for (int num = 0; num < this._fineModel_dipoleIndices_rows_high * this._fineModel_dipoleIndices_cols_high; num++)
				{
					this._fineModel_dipoleIndices_high.Add(ptr6[num]);
				}
				WelmeFen.DalreNo_Structure_EdgePatternNewTool_Dipole* ptr7 = (WelmeFen.DalreNo_Structure_EdgePatternNewTool_Dipole*)((ulong)modelPtr_dipoles_low);
				this._fineModel_dipoles_low = new List<WelmeFen.DalreNo_Structure_EdgePatternNewTool_Dipole>();
				for (int num2 = 0; num2 < modelHeight_dipoles_low; num2++)
				{
					this._fineModel_dipoles_low.Add(ptr7[num2]);
				}
				WelmeFen.DalreNo_Structure_EdgePatternNewTool_Dipole* ptr8 = (WelmeFen.DalreNo_Structure_EdgePatternNewTool_Dipole*)((ulong)modelPtr_dipoles_high);
				this._fineModel_dipoles_high = new List<WelmeFen.DalreNo_Structure_EdgePatternNewTool_Dipole>();
				for (int num3 = 0; num3 < modelHeight_dipoles_high; num3++)
				{
					this._fineModel_dipoles_high.Add(ptr8[num3]);
				}
				int* ptr9 = (int*)((ulong)modelPtr_fineModelDisplayPoints);
				this._fineModel_displayPoints = new List<int>();
				for (int num4 = 0; num4 < modelHeight_fineModelDisplayPoints; num4++)
				{
					this._fineModel_displayPoints.Add(ptr9[num4 * 2]);
					this._fineModel_displayPoints.Add(ptr9[num4 * 2 + 1]);
				}
				// The fine-model region comes back as either shape. Only the matching field is
				// replaced; the other keeps its earlier value.
				if (fineModelRoiRegion.Type == WelmeFen.DalreNo_Enum_RegionType.RotRectangle)
				{
					this._fineModel_roi_rotRect = new CogRectangleAffine();
					this._fineModel_roi_rotRect.SelectedSpaceName = "*";
					this._fineModel_roi_rotRect.CenterX = (double)fineModelRoiRegion.RotRectangleParam.CenterX;
					this._fineModel_roi_rotRect.CenterY = (double)fineModelRoiRegion.RotRectangleParam.CenterY;
					this._fineModel_roi_rotRect.SideXLength = (double)fineModelRoiRegion.RotRectangleParam.Width;
					this._fineModel_roi_rotRect.SideYLength = (double)fineModelRoiRegion.RotRectangleParam.Height;
					// The native angle is in degrees and is converted back to radians, reversing
					// the conversion in ConfigTrainRoiFromCogGeometry.
					this._fineModel_roi_rotRect.Rotation = (double)fineModelRoiRegion.RotRectangleParam.Angle * 3.141592653589793 / 180.0;
				}
				else
				{
					this._fineModel_roi_circle = new CogCircle();
					this._fineModel_roi_circle.SelectedSpaceName = "*";
					this._fineModel_roi_circle.CenterX = (double)fineModelRoiRegion.CircleParam.CenterX;
					this._fineModel_roi_circle.CenterY = (double)fineModelRoiRegion.CircleParam.CenterY;
					this._fineModel_roi_circle.Radius = (double)fineModelRoiRegion.CircleParam.Radius;
				}
				this._trained = true;
				// 257 is SfModelTrained (256) with bit 1.
				base.OnChanged(257L);
			}
			catch
			{
			}
			// Raised whether training succeeded or failed, so listeners must read Trained to learn
			// the outcome.
			base.OnChanged(SfModelTrained);
		}

		/// <summary>
		/// Each Sf constant is a single bit; the numeric literals passed to OnChanged are
		/// OR-combinations of these and the low bits 1 and 2.
		/// </summary>
		public const long SfInputImage = 32L;

		public const long SfTrainImage = 64L;

		public const long SfModelParamChanged = 128L;

		public const long SfModelTrained = 256L;

		public const long SfModelRoiShapeChanged = 512L;

		public const long SfOriginChanged = 1024L;

		public const long SfModelMaskChanged = 2048L;

		public const long SfRunRegionChanged = 4096L;

		public const long SfRunParamChanged = 8192L;

		public const long SfResult = 16384L;

		public const long SfOperator = 32768L;

		public const long SfCurrentRunRecordEnable = 65536L;

		public const long SfLastRunRecordEnable = 131072L;

		/// <summary>
		/// The next free bit, so state flags added later do not collide with the ones above.
		/// </summary>
		protected const long SfNextSf = 262144L;

		/// <summary>
		/// The attribute ties this image's serialization to the InputImages option of VisionPro
		/// serialization.
		/// </summary>
		[CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
		private CogImage8Grey _inputImage;

		private CogImage8Grey _trainImage;

		/// <summary>
		/// Released in the finalizer when set.
		/// </summary>
		private Mat _mat;

		/// <summary>
		/// Recreated on each current-record build so region records can be attached under the train
		/// image.
		/// </summary>
		private CogRecord _trainImageRecord;

		private bool _display_train_coarseContour = true;

		private bool _display_train_fineContour = true;

		private bool _display_run_contour = false;

		private bool _display_run_origin = true;

		private bool _display_run_coordinate = false;

		private bool _display_run_roi = true;

		/// <summary>
		/// 0 selects the rectangle include region; any other value selects the circle.
		/// </summary>
		private int _modelParam_roiShape = 0;

		private bool _trained = false;

		private bool _autoEdgeThreshold = true;

		private int _edgeThreshold;

		private float _fineModel_autoEdgeThresholdLow;

		private float _fineModel_autoEdgeThresholdHigh;

		/// <summary>
		/// The origin used by ConfigToolOrigin; it is placed interactively over the train image.
		/// </summary>
		private CogCoordinateAxes _originPoint = new CogCoordinateAxes();

		private CogRectangleAffine _modelRoi_include_rotRectangle = new CogRectangleAffine();

		private CogCircle _modelRoi_include_circle = new CogCircle();

		/// <summary>
		/// Exclude rectangles, sent with IsAdded 0 after the include region during training.
		/// </summary>
		private List<CogRectangleAffine> _modelRoi_exclude_rotRectangle = new List<CogRectangleAffine>();

		private List<CogCircle> _modelRoi_exclude_circle = new List<CogCircle>();

		private bool _runParam_polarity = false;

		private double _runParam_angleMin;

		private double _runParam_angleMax;

		private double _runParam_scaleMin;

		private double _runParam_scaleMax;

		private double _runParam_scoreMin;

		private double _ramParam_overlapRatio = 0.8;

		private long _runParam_maxTime;

		private int _runParam_searchNumberMax;

		/// <summary>
		/// 0 means no search shape, 1 the rectangle, 2 the circle.
		/// </summary>
		private int _runParam_searchRegionType = 0;

		private CogRectangleAffine _runRoi_rotRectangle;

		private CogCircle _runRoi_circle;

		/// <summary>
		/// True only while _toolHandle holds a handle from a successful InitializeToolPtr.
		/// </summary>
		private bool _toolPtrValid = false;

		/// <summary>
		/// 0 means no native tool; ConfigToolRunParam, ConfigToolOrigin and the finalizer test for
		/// it.
		/// </summary>
		private long _toolHandle;

		/// <summary>
		/// Coarse model probes copied out of native memory by Train and passed back by
		/// ConfigToolModel.
		/// </summary>
		private List<WelmeFen.DalreNo_Structure_EdgePatternNewTool_Probe> _coarseModel_probes;

		private float _coarseModel_granularity;

		private float _coarseModel_centerPX;

		private float _coarseModel_centerPY;

		/// <summary>
		/// Interleaved x,y ints, two per point, as written by Train and read by the record builder.
		/// </summary>
		private List<int> _coarseModel_displayPoints;

		private List<WelmeFen.DalreNo_Structure_EdgePatternNewTool_Dipole> _fineModel_dipoles_low;

		private List<WelmeFen.DalreNo_Structure_EdgePatternNewTool_Dipole> _fineModel_dipoles_high;

		private List<int> _fineModel_fieldArray_low;

		/// <summary>
		/// Row and column counts describe the matching flat field-array list, whose length is rows
		/// × cols.
		/// </summary>
		private int _fineModel_fieldArray_rows_low = 0;

		private int _fineModel_fieldArray_cols_low = 0;

		private List<int> _fineModel_fieldArray_high;

		private int _fineModel_fieldArray_rows_high = 0;

		private int _fineModel_fieldArray_cols_high = 0;

		private List<int> _fineModel_dipoleIndices_low;

		private int _fineModel_dipoleIndices_rows_low = 0;

		private int _fineModel_dipoleIndices_cols_low = 0;

		private List<int> _fineModel_dipoleIndices_high;

		private int _fineModel_dipoleIndices_rows_high = 0;

		private int _fineModel_dipoleIndices_cols_high = 0;

		private float _fineModel_leftTopCornerX;

		private float _fineModel_leftTopCornerY;

		private float _fineModel_ratio;

		private float _fineModel_offsetXLow2High;

		private float _fineModel_offsetYLow2High;

		private List<int> _fineModel_displayPoints;

		private CogRectangleAffine _fineModel_roi_rotRect;

		private CogCircle _fineModel_roi_circle;

		/// <summary>
		/// Byte form of _autoEdgeThreshold for the native calls, 1 or 0; GetModel may overwrite it.
		/// </summary>
		private byte _fineModel_autoEdgeThreshold;

		private byte[] _fixNodeByte = new byte[8];

		/// <summary>
		/// Replaced by each successful InternalRun and updated in place by the Result setter.
		/// </summary>
		private PowerPat_Results _result = new PowerPat_Results();

		private PowerPat_Process _operator = new PowerPat_Process();
	}
}
