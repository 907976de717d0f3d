/*
 * Registers an obsolete, hidden Grasshopper switcher component that reads a code-checked
 * foundation project and publishes its check results as outputs. RegisterEvaluationUnits adds
 * optional Direction and LoadComb inputs plus seventeen outputs, grouped into Rc, Foundation and
 * LoadComb menus. SolveInstance collects control data for the width (X) and length (Y) axes, trims
 * those lists by direction, and gathers foundation controls from the first foundation result. It
 * also gathers per-combination detail containers and writes everything to outputs whose indexes
 * must match the registration order. GetMaxUtilizationItem picks the single governing control
 * across all gathered lists for the MaxUtil output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Ng.Output;
using Ng.Result.Control;
using Simplex.Engine;
using SimplexGh.UIWidgets;
using StruOM;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SimplexGh
{
    /// <summary>
    /// Output indexes in SolveInstance are offset by the two base outputs. Unit output 0 (Moment+)
    /// is written through DA index 2, and unit output 16 (UnreinforcedResult) through DA index 18.
    /// </summary>
    public class FoundationResult_OBSOLETE_1_2_0 : GH_SwitcherComponent
    {
        /// <summary>
        /// Grasshopper matches saved definitions to this component by this Guid, so it must stay
        /// fixed for old files to reopen with this class.
        /// </summary>
        public override Guid ComponentGuid => new("{82F94650-7278-4791-8DC9-CC13C6A0F81C}");
        /// <summary>
        /// Hidden exposure keeps the component off the toolbar while definitions that already
        /// contain it still load and run.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override Bitmap Icon => Properties.Resources.foundation_result;

        /// <summary>
        /// Appended to the description of every result output, so each tooltip points users to
        /// DeconstructSimplex for unpacking the returned objects.
        /// </summary>
        private string message = "\nConnect `DeconstructSimplex` component to unpack the results.";

        public FoundationResult_OBSOLETE_1_2_0()
            : base("FoundationResults", "FoundationResults", "Return the results of a code check.", SimplexPluginInfo.Name, RibbonLayout.Foundation)
        {
            // Shows the component name and plugin name on the canvas below the component.
            this.Message = Name + "\n" + SimplexPluginInfo.Name;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Input index 0; SolveInstance reads it as a StruOM.Project, and the unit inputs
            // registered later follow it as indexes 1 and 2.
            pManager.AddGenericParameter("Project", "Project", "Simplex Foundation project.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Project", "Project", "Simplex Foundation project.", GH_ParamAccess.item);
            // Despite being a text parameter, SolveInstance writes a ControlData object here, the
            // one with the highest utilization.
            pManager.AddTextParameter("MaxUtilization", "MaxUtil", "Maximum of utilizations." + message, GH_ParamAccess.item);
        }

        protected override void RegisterEvaluationUnits(EvaluationUnitManager mngr)
        {
            // The single evaluation unit whose inputs and outputs are appended after the base
            // parameters. Its Inputs and Outputs lists are indexed from zero, separately from the
            // DA indexes.
            EvaluationUnit extendableComponent = new EvaluationUnit("ExtendableComponent", "ExtComp", "A Test Component");
            mngr.RegisterUnit(extendableComponent);

            //INPUT
            extendableComponent.RegisterInputParam(new Param_String(), "Direction", "Dir", "X or Y. Default will return results for X/Y in case of point foundation or X in case of line foundation.\nConnect ValueList to get the options.");
            // Marked optional so SolveInstance still runs when Direction is unconnected; GetData
            // then leaves the value at string.Empty, which means both axes.
            extendableComponent.Inputs[extendableComponent.Inputs.Count - 1].Parameter.Optional = true;
            // Offers exactly X and Y as choices, matching the only two strings the direction
            // branch in SolveInstance accepts.
            extendableComponent.Inputs[extendableComponent.Inputs.Count - 1].EnumInput = new List<string> { "X", "Y" };

            extendableComponent.RegisterInputParam(
                new Param_String(),
                "LoadComb",
                "LoadComb",
                "By default, the results for all the load combinations will be returned.");
            // Optional as well; an empty value makes SolveInstance return detail containers for
            // every load combination.
            extendableComponent.Inputs[extendableComponent.Inputs.Count - 1].Parameter.Optional = true;

            //OUTPUT
            extendableComponent.RegisterOutputParam(new Param_String(), "Moment+", "M+", "Positive Moment control data." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "Moment-", "M-", "Negative Moment control data." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "Shear", "Shear", "Shear control data." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "CompressionStress", "CompStress", "Compression stress control data." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "lbd_top", "lbd_top", "Max anchorage length at top." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "lbd_bottom", "lbd_bottom", "Max anchorage length at bottom." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "PunchingColumn", "PunchingColumn", "PunchingColumn control data." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "PunchingPerimeter", "PunchingPerimeter", "PunchingPerimeter control data." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "Uplift", "Uplift", "Uplift control data." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "Overturn", "Overturn", "Overturn control data." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "Sliding", "Sliding", "Sliding control data." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "Bearing", "Bearing", "Bearing control data." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "Settlement", "Settlement", "Settlement control data." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "AnalysisResult", "AnalysisResult", "Container with detailed analysis results." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "DesignResult", "DesignResult", "Container with detailed design results." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "PunchingResult", "PunchingResult", "Container with detailed punching results." + message);
            extendableComponent.RegisterOutputParam(new Param_String(), "UnreinforcedResult", "UnreinforcedResult", "Container with detailed unreinforced results." + message);

            //menu rc
            string menuName = "Rc";
            // The menu index and Name both carry the same label; Expand opens the menu by default
            // so its plugs are visible.
            GH_ExtendableMenu extendableMenuRc = new GH_ExtendableMenu(0, menuName);
            extendableMenuRc.Name = menuName;
            extendableMenuRc.Expand();
            extendableComponent.AddMenu(extendableMenuRc);

            // Unit input 0 is Direction. Placing it in the Rc menu matches its effect, since only
            // the reinforced-concrete control lists are trimmed by direction.
            extendableMenuRc.RegisterInputPlug(extendableComponent.Inputs[0]);

            // Unit outputs 0 to 7 (moments, shear, compression stress, anchorage lengths and both
            // punching outputs) are shown under Rc.
            extendableMenuRc.RegisterOutputPlug(extendableComponent.Outputs[0]);
            extendableMenuRc.RegisterOutputPlug(extendableComponent.Outputs[1]);
            extendableMenuRc.RegisterOutputPlug(extendableComponent.Outputs[2]);
            extendableMenuRc.RegisterOutputPlug(extendableComponent.Outputs[3]);
            extendableMenuRc.RegisterOutputPlug(extendableComponent.Outputs[4]);
            extendableMenuRc.RegisterOutputPlug(extendableComponent.Outputs[5]);
            extendableMenuRc.RegisterOutputPlug(extendableComponent.Outputs[6]);
            extendableMenuRc.RegisterOutputPlug(extendableComponent.Outputs[7]);

            //menu foundation
            menuName = "Foundation";
            GH_ExtendableMenu extendableMenuFoundation = new GH_ExtendableMenu(0, menuName);
            extendableMenuFoundation.Name = menuName;
            extendableMenuFoundation.Expand();
            extendableComponent.AddMenu(extendableMenuFoundation);

            // Unit outputs 8 to 12 (uplift, overturn, sliding, bearing, settlement) are grouped
            // here; none of them is filtered by direction.
            extendableMenuFoundation.RegisterOutputPlug(extendableComponent.Outputs[8]);
            extendableMenuFoundation.RegisterOutputPlug(extendableComponent.Outputs[9]);
            extendableMenuFoundation.RegisterOutputPlug(extendableComponent.Outputs[10]);
            extendableMenuFoundation.RegisterOutputPlug(extendableComponent.Outputs[11]);
            extendableMenuFoundation.RegisterOutputPlug(extendableComponent.Outputs[12]);

            //menu loadcomb
            menuName = "LoadComb";
            GH_ExtendableMenu extendableMenuLoadComb = new GH_ExtendableMenu(0, menuName);
            extendableMenuLoadComb.Name = menuName;
            extendableMenuLoadComb.Expand();
            extendableComponent.AddMenu(extendableMenuLoadComb);

            // Unit input 1 is LoadComb; it only selects which combinations feed the four detail
            // containers registered below.
            extendableMenuLoadComb.RegisterInputPlug(extendableComponent.Inputs[1]);

            // Unit outputs 13 to 16 are the analysis, design, punching and unreinforced
            // containers, written through DA indexes 15 to 18.
            extendableMenuLoadComb.RegisterOutputPlug(extendableComponent.Outputs[13]);
            extendableMenuLoadComb.RegisterOutputPlug(extendableComponent.Outputs[14]);
            extendableMenuLoadComb.RegisterOutputPlug(extendableComponent.Outputs[15]);
            extendableMenuLoadComb.RegisterOutputPlug(extendableComponent.Outputs[16]);
        }

        protected override void SolveInstance(IGH_DataAccess DA, EvaluationUnit unit)
        {
            StruOM.Project projectObj = null;
            // GetData leaves the default in place when nothing is connected, so an unconnected
            // input yields null here and the null check below stops the solve.
            DA.GetData(0, ref projectObj);
            string direction = string.Empty;
            // Direction and LoadComb default to string.Empty, which later code treats as no
            // filter.
            DA.GetData(1, ref direction);
            string loadCombName = string.Empty;
            DA.GetData(2, ref loadCombName);

            //validation
            if (projectObj is null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Project cannot be null!");
                return;
            }
            // A project with no load combination results has not been checked, so everything below
            // would have nothing to read.
            if (projectObj.frontEndProject.Data.Output.Lcombs.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Project contains no results. Please run the code check first.");
                return;
            }

            //content
            var project = projectObj.frontEndProject.Data;
            (Guid concreteWidthGuid, Guid concreteLengthGuid) = Simplex.Engine.Engine.GetWidthLengthGuid(project, null);

            // Rc results may legitimately be empty for a foundation without rebars; that case only
            // raises a remark and the solve continues.
            var results = project.Output;
            if (results.Rc.Count is 0 && !Simplex.Engine.Engine.ContainRebars(project))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No reinforcement was found. Rc results are empty.");
            }

            //get control data and set the datatree
            //maxMomentPos
            ControlData maxMomentPos_MomentControlX = Simplex.Engine.Engine.GetControlData(project, concreteWidthGuid, ControlTypeConcrete.MomentPositive);
            ControlData maxMomentPos_MomentControlY = Simplex.Engine.Engine.GetControlData(project, concreteLengthGuid, ControlTypeConcrete.MomentPositive);
            // Every Rc control list is built as [X, Y]: the width guid supplies index 0 and the
            // length guid index 1. The direction branch relies on this order.
            List<ControlData> maxMomentPos_MomentControls = new List<ControlData>() { maxMomentPos_MomentControlX, maxMomentPos_MomentControlY };

            //maxMomentNeg
            ControlData maxMomentNeg_MomentControlX = Simplex.Engine.Engine.GetControlData(project, concreteWidthGuid, ControlTypeConcrete.MomentNegative);
            ControlData maxMomentNeg_MomentControlY = Simplex.Engine.Engine.GetControlData(project, concreteLengthGuid, ControlTypeConcrete.MomentNegative);
            List<ControlData> maxMomentNeg_MomentControls = new List<ControlData>() { maxMomentNeg_MomentControlX, maxMomentNeg_MomentControlY };

            //maxShear
            ControlData maxShear_ShearControlX = Simplex.Engine.Engine.GetControlData(project, concreteWidthGuid, ControlTypeConcrete.Shear);
            ControlData maxShear_ShearControlY = Simplex.Engine.Engine.GetControlData(project, concreteLengthGuid, ControlTypeConcrete.Shear);
            List<ControlData> maxShear_ShearControls = new List<ControlData>() { maxShear_ShearControlX, maxShear_ShearControlY };

            //maxStrCompressStress
            ControlData maxStrCompressStress_MomentControlX = Simplex.Engine.Engine.GetControlData(project, concreteWidthGuid, ControlTypeConcrete.CompressionStress);
            ControlData maxStrCompressStress_MomentControlY = Simplex.Engine.Engine.GetControlData(project, concreteLengthGuid, ControlTypeConcrete.CompressionStress);
            List<ControlData> maxStrCompressStress_MomentControls = new List<ControlData>() { maxStrCompressStress_MomentControlX, maxStrCompressStress_MomentControlY };

            //maxSteelStress
            ControlData maxSteelStress_StressControlX = Simplex.Engine.Engine.GetControlData(project, concreteWidthGuid, ControlTypeConcrete.SteelStress);
            ControlData maxSteelStress_StressControlY = Simplex.Engine.Engine.GetControlData(project, concreteLengthGuid, ControlTypeConcrete.SteelStress);
            // Steel and concrete stress controls are never written to their own output; they only
            // take part in the MaxUtil selection.
            List<ControlData> maxSteelStress_StressControls = new List<ControlData>() { maxSteelStress_StressControlX, maxSteelStress_StressControlY };

            //maxConcreteStress
            ControlData maxConcreteStress_StressControlX = Simplex.Engine.Engine.GetControlData(project, concreteWidthGuid, ControlTypeConcrete.ConcreteStress);
            ControlData maxConcreteStress_StressControlY = Simplex.Engine.Engine.GetControlData(project, concreteLengthGuid, ControlTypeConcrete.ConcreteStress);
            // Like the other pairs, either entry may be null; nulls are filtered when the lists
            // are written and when the maximum is taken.
            List<ControlData> maxConcreteStress_StressControls = new List<ControlData>() { maxConcreteStress_StressControlX, maxConcreteStress_StressControlY };

            //lbd_top
            ControlData lbd_topControlX = Simplex.Engine.Engine.GetControlData(project, concreteWidthGuid, ControlTypeConcrete.ControlTypeConcreteLbdTop);
            ControlData lbd_topControly = Simplex.Engine.Engine.GetControlData(project, concreteLengthGuid, ControlTypeConcrete.ControlTypeConcreteLbdTop);
            List<ControlData> lbd_topControls = new List<ControlData>() { lbd_topControlX, lbd_topControly };

            //lbd_bottom
            ControlData lbd_bottomControlX = Simplex.Engine.Engine.GetControlData(project, concreteWidthGuid, ControlTypeConcrete.ControlTypeConcreteLbdBottom);
            ControlData lbd_bottomControlY = Simplex.Engine.Engine.GetControlData(project, concreteLengthGuid, ControlTypeConcrete.ControlTypeConcreteLbdBottom);
            List<ControlData> lbd_bottomControls = new List<ControlData>() { lbd_bottomControlX, lbd_bottomControlY };

            //direction
            if (Simplex.Engine.Engine.ContainLineFoundation(project))
            {
                // A line foundation only has X values, so an explicit Y request raises an
                // exception, which Grasshopper reports as a runtime error on the component.
                if (direction == "Y")
                {
                    throw new Exception("Only values in X direction can be returned!");
                }
                // Line foundations always drop index 1 (the length/Y entry), whether Direction is
                // X or empty, leaving one item per list.
                maxMomentPos_MomentControls.RemoveAt(1);
                maxMomentNeg_MomentControls.RemoveAt(1);
                maxShear_ShearControls.RemoveAt(1);
                maxStrCompressStress_MomentControls.RemoveAt(1);
                maxSteelStress_StressControls.RemoveAt(1);
                maxConcreteStress_StressControls.RemoveAt(1);
                lbd_topControls.RemoveAt(1);
                lbd_bottomControls.RemoveAt(1);
            }
            else if (direction != string.Empty)
            {
                // Keeps the requested axis by removing the other one. For "X" index 1 is removed,
                // so [X, Y] becomes [X]; for "Y" index 0 is removed, so it becomes [Y]. Any other
                // non-empty text throws. An empty direction on a point foundation keeps both
                // entries.
                int removeIndex = direction == "X" ? 1 : direction == "Y" ? 0 : throw new Exception("Only values in X or Y direction can be returned!");
                maxMomentPos_MomentControls.RemoveAt(removeIndex);
                maxMomentNeg_MomentControls.RemoveAt(removeIndex);
                maxShear_ShearControls.RemoveAt(removeIndex);
                maxStrCompressStress_MomentControls.RemoveAt(removeIndex);
                maxSteelStress_StressControls.RemoveAt(removeIndex);
                maxConcreteStress_StressControls.RemoveAt(removeIndex);
                lbd_topControls.RemoveAt(removeIndex);
                lbd_bottomControls.RemoveAt(removeIndex);
            }

            //get result part
            var foundations = results.Foundation[0];
            // Only the first foundation result is read. These Where queries are deferred, so
            // foundations.Controls is scanned again each time a query is enumerated, once for
            // allControls and again when outputs are set.
            var upliftResults = foundations.Controls.Where(x => x.FoundationType is not null && x.FoundationType.Type == CtrlTypeFoundation.FoundationUplift);
            var overturnResults = foundations.Controls.Where(x => x.FoundationType is not null && x.FoundationType.Type == CtrlTypeFoundation.FoundationOverturn);
            var slidingResults = foundations.Controls.Where(x => x.FoundationType is not null && x.FoundationType.Type == CtrlTypeFoundation.FoundationSliding);
            var foundationBearingResults = foundations.Controls.Where(x => x.FoundationType is not null && x.FoundationType.Type == CtrlTypeFoundation.FoundationBearing);
            var settlementResults = foundations.Controls.Where(x => x.FoundationType is not null && x.FoundationType.Type == CtrlTypeFoundation.FoundationSettlement);
            // Punching controls are selected by concrete control type instead of foundation type,
            // yet they come from the same foundation control list.
            var punchings = foundations.Controls.Where(x => x.ConcreteType == ControlTypeConcrete.PunchingColumn);
            var punchingPerimeters = foundations.Controls.Where(x => x.ConcreteType == ControlTypeConcrete.PunchingPerimeter);
            //rc based on loadcomb
            var lcombs = results.Lcombs;
            // Holds one foundation result per selected load combination, in the order of
            // results.Lcombs when no name is given.
            var foundationsPerLcomb = new List<Ng.Result.Foundation.Data>();
            if (loadCombName != string.Empty)
            {
                // Resolves the user's combination name to its id, then matches result entries by
                // that guid string.
                string guid = Simplex.Engine.Engine.GetLoadCombinationByName(project, loadCombName).Id.Guid;
                // Takes the first element result of the matching combination and reads position 0,
                // so a single foundation entry is added.
                foundationsPerLcomb.Add(lcombs.Where(x => x.LcombGuid == guid).SelectMany(x => x.ElementResults).FirstOrDefault().Result.Positions[0].Foundation);
            }
            else
            {
                foreach (var j in lcombs.Select(x => x.ElementResults))
                {
                    // For each combination, the first element result at position 0 provides that
                    // combination's foundation data.
                    var foundationPerLcomb = j.FirstOrDefault().Result.Positions[0].Foundation;
                    foundationsPerLcomb.Add(foundationPerLcomb);
                }
            }

            //detailed summary
            var resultAnalyses = foundationsPerLcomb.Select(x => x.ResultAnalysis);
            // Each container comes straight from the per-combination foundation data; empty
            // analysis and design containers are dropped only when written out.
            var resultDesigns = foundationsPerLcomb.Select(x => x.ResultDesign);
            var resultPunchings = foundationsPerLcomb.Select(x => x.ResultPunching);
            var resultUnreinforceds = foundationsPerLcomb.Select(x => x.ResultUnreinforced);

            //combine all controls
            var allControls = new List<ControlData>();
            // The trimmed Rc lists go in here, so MaxUtil respects the Direction filter while the
            // foundation controls below always count in full.
            allControls.AddRange(maxMomentPos_MomentControls);
            allControls.AddRange(maxMomentNeg_MomentControls);
            allControls.AddRange(maxShear_ShearControls);
            allControls.AddRange(maxStrCompressStress_MomentControls);
            allControls.AddRange(maxSteelStress_StressControls);
            allControls.AddRange(maxConcreteStress_StressControls);
            allControls.AddRange(lbd_topControls);
            allControls.AddRange(lbd_bottomControls);
            allControls.AddRange(upliftResults);
            allControls.AddRange(overturnResults);
            allControls.AddRange(slidingResults);
            allControls.AddRange(foundationBearingResults);
            allControls.AddRange(settlementResults);
            allControls.AddRange(punchings);
            allControls.AddRange(punchingPerimeters);
            // The governing item can be any control type; LoadComb has no effect on it because
            // control data is not filtered by combination.
            var maxUt = GetMaxUtilizationItem(allControls);

            //timber pad
            var foundationTimberPads = foundations.Controls.Where(x => x.FoundationType is not null && x.FoundationType.Type == CtrlTypeFoundation.FoundationTimberPad);
            // Timber pad controls are reported only as a remark and stay out of allControls and
            // MaxUtil.
            if (foundationTimberPads.Any())
            {
                var item = foundationTimberPads.MaxBy(x => x.Utilization);
                // This local shadows the message field. The P2 format turns a utilization of
                // 0.8734 into a percentage with two decimals, 87.34.
                var message = $"Utilisation for an unreinforced foundation is {item.Utilization:P2}.";
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, message);
            }

            // Get only valid data - no nulls
            DA.SetData(0, projectObj);

            // For an empty or all-null control list, MaxBy over reference items yields null, so
            // MaxUtil then carries no value.
            DA.SetData(1, maxUt);

            // Null controls, from an axis with no data, are removed so the output lists contain
            // only real items.
            DA.SetDataList(2, maxMomentPos_MomentControls.Where(x => x != null));
            DA.SetDataList(3, maxMomentNeg_MomentControls.Where(x => x != null));
            DA.SetDataList(4, maxShear_ShearControls.Where(x => x != null));
            DA.SetDataList(5, maxStrCompressStress_MomentControls.Where(x => x != null));
            DA.SetDataList(6, lbd_topControls.Where(x => x != null).Where(x => x != null));
            DA.SetDataList(7, lbd_bottomControls.Where(x => x != null));
            DA.SetDataList(8, punchings.Where(x => x != null));
            DA.SetDataList(9, punchingPerimeters.Where(x => x != null));
            DA.SetDataList(10, upliftResults.Where(x => x != null));
            DA.SetDataList(11, overturnResults.Where(x => x != null));
            DA.SetDataList(12, slidingResults.Where(x => x != null));
            DA.SetDataList(13, foundationBearingResults.Where(x => x != null));
            DA.SetDataList(14, settlementResults.Where(x => x != null));
            // Analysis and design containers are also skipped when they hold no entries, so these
            // lists can be shorter than the number of selected combinations.
            DA.SetDataList(15, resultAnalyses.Where(x => x != null).Where(x => x.Count != 0));
            DA.SetDataList(16, resultDesigns.Where(x => x != null).Where(x => x.Count != 0));
            // Punching and unreinforced containers are only null-filtered, so empty containers
            // still appear in these outputs.
            DA.SetDataList(17, resultPunchings.Where(x => x != null));
            DA.SetDataList(18, resultUnreinforceds.Where(x => x != null));
        }

        /// <summary>
        /// Expiring with recompute set to true schedules a new SolveInstance, so outputs are
        /// rebuilt from the current inputs.
        /// </summary>
        protected void setModelProps()
        {
            ExpireSolution(true);
        }

        /// <summary>
        /// Ignores nulls before comparing, then returns the control with the largest Utilization.
        /// With controls at 0.4, null and 0.9, the 0.9 control is returned.
        /// </summary>
        private ControlData GetMaxUtilizationItem(IEnumerable<ControlData> items) => items.Where(x => x != null).MaxBy(x => x.Utilization);
    }
}
