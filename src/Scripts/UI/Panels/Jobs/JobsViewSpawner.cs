/*
 * Pool of job rows that the jobs view takes rows from and flushes them back to.
 */
using Scripts.UI.Components;

namespace Scripts.UI.Panels.Jobs
{
    public class JobsViewSpawner : ViewSpawner<JobItemView>
    {

    }
}
