/*
 * Registers this device with the server and stores the identity the server returns. ExecuteTask
 * first makes sure the model holds a device id, then posts the register request and blocks on the
 * reply. The ids and the city and language flags from the reply are written under the model lock,
 * and a save is scheduled. Among these tasks it is the only one whose constructor defaults to a
 * necessary task.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;
using Frontend;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Registers the device with the loyalty server at first launch and keeps the client identity
    /// it gets.
    /// </summary>
    public class RegisterTask : Task
    {
        public RegisterTask(bool isNecessaryTask = true) : base("RegisterTask", isNecessaryTask)
        {
        }

        public override void ExecuteTask()
        {
            // Runs before the request is generated, so the model already has a device id by then.
            PrepareDeviceId();

            var request = new RegisterRequest().GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }
            string response = ServerRequester.SendPostRequest(request, "register", IsNecessaryTask ? 3 : 1).Result;
            if (string.IsNullOrWhiteSpace(response))
            {
                throw new LpNoResponseException();
            }
            var registerResponse = new RegisterResponse(response);
            lock (Model.Lock)
            {
                ApplyResponseToModel(registerResponse);
            }
            Engine.ScheduleSaveModelImmediately();
        }

        private void ApplyResponseToModel(RegisterResponse response)
        {
            var model = Engine.Instance.Model;
            model.ClientId = response.ClientId;
            model.PublicId = response.PublicId;
            model.MultiCity = response.MultiCity;
            model.MultiLanguage = response.MultiLanguage;
            // Only the first successful registration sets the install time; a repeat registration
            // keeps it. The time is LpDateTime.ServerUtcNow converted to milliseconds.
            if (model.FirstInstallTimestamp == 0)
            {
                model.FirstInstallTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow);
            }
        }

        /// <summary>
        /// The device id kept outside the app's folder survives a reinstall; a new one is made when
        /// there is none.
        /// </summary>
        private static void PrepareDeviceId()
        {
            var model = Engine.Instance.Model;
            try
            {
                var configuration = LpBackend.Instance.PlatformConfiguration as LpPlatformConfiguration;
                // A stored outside id overwrites whatever id the model had. When the platform
                // configuration is not an LpPlatformConfiguration, only the model's own id is
                // used.
                if (configuration != null && configuration.IsSdDeviceIdExists())
                {
                    model.DeviceIdSdAndroid = configuration.GetSdDeviceIdValue();
                }
                if (string.IsNullOrEmpty(model.DeviceIdSdAndroid))
                {
                    // "N" formats the Guid as 32 hex digits without hyphens.
                    model.DeviceIdSdAndroid = Guid.NewGuid().ToString("N");
                    if (configuration != null)
                    {
                        configuration.SaveSdDeviceId();
                    }
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Cannot read or keep the device id", e);
                // Any failure is logged, and the model still ends up with a non-empty id;
                // SaveSdDeviceId is not called on this path.
                if (string.IsNullOrEmpty(model.DeviceIdSdAndroid))
                {
                    model.DeviceIdSdAndroid = Guid.NewGuid().ToString("N");
                }
            }
        }
    }
}
