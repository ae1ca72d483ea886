/// <summary>
/// Google Play cloud link that PlayerInfo creates with itself. PlayerInfo never asks anything of
/// it: reading and writing the cloud save is GoogleSave's work, so it holds nothing.
/// </summary>
public class GooglePlayCloudManager
{
}
