namespace RPSCloud
{
    /// <summary>
    /// State of the cloud connection, handed out by CBSSettings.CBSDetails. Nothing in this
    /// library reads a member of it.
    /// </summary>
    public class WSStateInfo
    {
    }
}
