/*
 * Sorts recently used projects into three fixed groups (today, this week and earlier) by each
 * project's LastDateTime. The constructor creates the three group view models once and adds them
 * to Projects in that order, so the list always shows those three groups. Initialize only refills
 * the groups' contents. GetHistoryGroup measures each time against the current local clock when it
 * is called, so a later Initialize can move a project into an older group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
    /// <summary>
    /// 用户历史记录
    /// </summary>
    public class HistoryInfoViewModel : TemplateInfoViewModelBase
    {
        /// <summary>
        /// 今天
        /// </summary>
        private readonly ProjectGroupInfo _todayGroup = new ProjectGroupInfo()
        {
            Name = nameof(HistoryGroupEnum.Today),
            Description = EnumDescriptionHelper.GetTranslaterDescription(HistoryGroupEnum.Today)
        };

        /// <summary>
        /// 本周
        /// </summary>
        private readonly ProjectGroupInfo _thisWeekGroup = new ProjectGroupInfo()
        {
            Name = nameof(HistoryGroupEnum.ThisWeek),
            Description = EnumDescriptionHelper.GetTranslaterDescription(HistoryGroupEnum.ThisWeek)
        };

        /// <summary>
        /// 之前
        /// </summary>
        private readonly ProjectGroupInfo _earlierGroup = new ProjectGroupInfo()
        {
            Name = nameof(HistoryGroupEnum.Earlier),
            Description = EnumDescriptionHelper.GetTranslaterDescription(HistoryGroupEnum.Earlier)
        };

        /// <summary>
        /// These are kept as fields so that Initialize can refill the groups in place without
        /// rebuilding Projects.
        /// </summary>
        private readonly HistoryProjectGroupInfoViewModel _todayGroupVm;

        private readonly HistoryProjectGroupInfoViewModel _thisWeekGroupVm;

        private readonly HistoryProjectGroupInfoViewModel _earlierGroupVm;

        public HistoryInfoViewModel(StartPageViewModel startPage) : base(startPage)
        {
            _todayGroupVm = new HistoryProjectGroupInfoViewModel(HistoryGroupEnum.Today, _todayGroup);
            _thisWeekGroupVm = new HistoryProjectGroupInfoViewModel(HistoryGroupEnum.ThisWeek, _thisWeekGroup);
            _earlierGroupVm = new HistoryProjectGroupInfoViewModel(HistoryGroupEnum.Earlier, _earlierGroup);

            Projects.Add(_todayGroupVm);
            Projects.Add(_thisWeekGroupVm);
            Projects.Add(_earlierGroupVm);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="projects"></param>
        public void Initialize(IList<ProjectInfo> projects)
        {
            // The queries are deferred until ToList, and each one calls GetHistoryGroup again, so
            // every project is classified once per query, each time against a fresh DateTime.Now.
            var todayQuery = from p in projects
                             where GetHistoryGroup(p.LastDateTime) == HistoryGroupEnum.Today
                             select p;
            var thisWeekQuery = from p in projects
                                where GetHistoryGroup(p.LastDateTime) == HistoryGroupEnum.ThisWeek
                                select p;
            var earlierQuery = from p in projects
                               where GetHistoryGroup(p.LastDateTime) == HistoryGroupEnum.Earlier
                               select p;

            var todayProject = todayQuery.ToList();
            var thisWeekProject = thisWeekQuery.ToList();
            var earlierProject = earlierQuery.ToList();

            // Within each group, projects keep the order of the incoming list.
            _todayGroupVm.InitProjectInfos(todayProject);
            _thisWeekGroupVm.InitProjectInfos(thisWeekProject);
            _earlierGroupVm.InitProjectInfos(earlierProject);
        }

        /// <summary>
        /// 获取历史分组
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private HistoryGroupEnum GetHistoryGroup(DateTime dateTime)
        {
            // Both boundaries use a strict greater-than. A time exactly at midnight today
            // therefore falls to the week check, and a time exactly at Monday midnight becomes
            // Earlier.
            DateTime now = DateTime.Now;
            DateTime today = now.Date;
            // Anything after midnight today, including a future time, counts as Today.
            if (dateTime > today)
            {
                return HistoryGroupEnum.Today;
            }

            // Converts DayOfWeek, where Sunday is 0, into days since Monday. Sunday gives
            // (0+6)%7=6, Monday gives (1+6)%7=0 and Wednesday gives (3+6)%7=2. On a Wednesday,
            // monday is therefore two days back.
            int weekIndex = ((int)today.DayOfWeek + 6) % 7;
            DateTime monday = today.AddDays(-weekIndex);
            // On a Monday, monday equals today, and every later time has already returned Today,
            // so nothing lands in ThisWeek that day.
            if (dateTime > monday)
            {
                return HistoryGroupEnum.ThisWeek;
            }

            return HistoryGroupEnum.Earlier;
        }
    }
}
