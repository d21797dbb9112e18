// Stand-in for the SessionM SDK's achievement record interface.
public interface IAchievementData
{
    string GetName();
}
