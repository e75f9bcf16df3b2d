/*
 * Loads the scenario_timing CSV into lists of stage/scenario pairs grouped by category, and
 * answers which scenario to play when a stage starts, is won or is lost. The lookup methods read
 * the global G.scenarioTimingDataHolder, a dictionary of the same shape LoadFromCsv returns, so it
 * must be filled before they are called. The first-time category is tried before the always
 * category, and 0 means no scenario.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
    public class ScenarioTiming
    {
        public enum eCATEGORY
        {
            /// <summary>
            /// Numbering starts at 1 and the rest follow as 2 to 5; the CSV's category byte is cast
            /// straight to these values, so reordering members changes where rows land.
            /// </summary>
            STAGE_FIRST_START = 1,
            STAGE_FIRST_WIN,
            STAGE_ALWAYS_START,
            STAGE_ALWAYS_WIN,
            STAGE_FIRST_LOSE,
        }

        public ScenarioTiming()
        {
        }

        public ScenarioTiming.eCATEGORY categort { get; private set; }
        public ushort stage_id { get; private set; }
        public ushort scenario_id { get; private set; }

        public static Dictionary<ScenarioTiming.eCATEGORY, List<ScenarioTiming>> LoadFromCsv()
        {
            ParamHolder<ushort> scenarioTimingParamHolder = new ParamHolder<ushort>();
            scenarioTimingParamHolder.LoadFromCSV("scenario_timing");

            Dictionary<ScenarioTiming.eCATEGORY, List<ScenarioTiming>> result = new Dictionary<eCATEGORY, List<ScenarioTiming>>();
            foreach (var keyValuePair in scenarioTimingParamHolder.lineDict)
            {
                // Columns are read by position from 1, in the order category, stage, scenario.
                int col = 1;
                var scenario = new ScenarioTiming();
                scenario.categort = (eCATEGORY)scenarioTimingParamHolder.Param<byte>(keyValuePair.Key, col++);
                scenario.stage_id = scenarioTimingParamHolder.Param<ushort>(keyValuePair.Key, col++);
                scenario.scenario_id = scenarioTimingParamHolder.Param<ushort>(keyValuePair.Key, col++);
                List<ScenarioTiming> timings;
                // Rows are appended in file order, so if one category lists a stage twice, the
                // Find in GetScenarioIdInternal returns the earlier row.
                if (result.TryGetValue(scenario.categort, out timings))
                {
                    timings.Add(scenario);
                }
                else
                {
                    timings = new List<ScenarioTiming>();
                    timings.Add(scenario);
                    result.Add(scenario.categort, timings);
                }
            }
            return result;
        }
        /// <summary>
        /// Example: on a first visit with a FIRST_START row for the stage, that row's scenario is
        /// returned; if there is no such row or it holds 0, the ALWAYS_START row is used.
        /// </summary>
        public static ushort GetScenarioIdForStageStart(ushort stage_id, bool isFirst)
        {
            if (isFirst)
            {
                var ret = GetScenarioIdInternal(eCATEGORY.STAGE_FIRST_START, stage_id);
                if (ret != 0)
                {
                    return ret;
                }
            }
            return GetScenarioIdInternal(eCATEGORY.STAGE_ALWAYS_START, stage_id);
        }
        public static ushort GetScenarioIdForStageWin(ushort stage_id, bool isFirst)
        {
            if (isFirst)
            {
                var ret = GetScenarioIdInternal(eCATEGORY.STAGE_FIRST_WIN, stage_id);
                if (ret != 0)
                {
                    return ret;
                }
            }
            return GetScenarioIdInternal(eCATEGORY.STAGE_ALWAYS_WIN, stage_id);
        }
        /// <summary>
        /// Returns 0 when the category has no list or no entry matches, so a row whose scenario_id
        /// is 0 looks the same as a missing one.
        /// </summary>
        private static ushort GetScenarioIdInternal(eCATEGORY category, ushort stage_id)
        {
            if (G.scenarioTimingDataHolder.ContainsKey(category))
            {
                var stages = G.scenarioTimingDataHolder[category];
                var data = stages.Find(item => item.stage_id == stage_id);
                if (data != null)
                {
                    return data.scenario_id;
                }
            }
            return 0;
        }
        public static ushort GetScenarioIdForStageLose(ushort stage_id, bool isFirst)
        {
            if (isFirst)
            {
                var ret = GetScenarioIdInternal(eCATEGORY.STAGE_FIRST_LOSE, stage_id);
                if (ret != 0)
                {
                    return ret;
                }
            }
            // There is no always-lose category, so a non-first loss, or a first loss without a
            // row, yields 0.
            return 0;
        }
    }
}
