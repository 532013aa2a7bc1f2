/*
 * Four states a mission can be in: paused, running, completed, failed.
 */
namespace CustomEnum {
    public enum MissionState {
        Paused,
        Running,
        Completed,
        Failed
    }
}
