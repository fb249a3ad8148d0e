public enum UpgradePanelState
{
    Idle,
    Changing,
}
