namespace midaRex.Pos.Synchronization.Jobs
{
    /// <summary> Parameters of a job, logged by JobLogger. </summary>
    public class JobLoggedParams
    {
    }
}
