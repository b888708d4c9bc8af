// Stand-in for the Plugin.Permissions package, which no registry here serves: it answers each
// request as the user does (Answer: Granted unless a test sets otherwise) and remembers the answers.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Phone,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = PermissionsImplementation.Current;
    }

    public class PermissionsImplementation : IPermissions
    {
        private readonly Dictionary<Permission, PermissionStatus> m_statuses = new Dictionary<Permission, PermissionStatus>();
        private PermissionStatus m_answer = PermissionStatus.Granted;

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>
        /// What the user answers to a request. Setting it forgets earlier answers, as if the user
        /// had changed them in the system settings, so the app asks again.
        /// </summary>
        public PermissionStatus Answer
        {
            get
            {
                return m_answer;
            }
            set
            {
                m_answer = value;
                m_statuses.Clear();
            }
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            PermissionStatus status;
            return Task.FromResult(m_statuses.TryGetValue(permission, out status) ? status : PermissionStatus.Unknown);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                m_statuses[permission] = m_answer;
                results[permission] = m_answer;
            }
            return Task.FromResult(results);
        }

        /// <summary>
        /// Requests here complete at once, so the activity's result has nothing left to finish.
        /// grantResults is an Android.Content.PM.Permission[] from the Android stand-in.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, System.Array grantResults)
        {
        }
    }
}
