/*
 * Builds the Main scene under the host loop and records the order in which its services report
 * that they are initialised. The test then checks that each service came after every required
 * service in its injected fields. Last, it runs frames until the screen stack holds the connecting
 * screen.
 */
using System.Collections.Generic;
using System.Reflection;
using A;
using Host;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // The start: the Main scene's services initialise each after the services it waits for, and
    // the app root then shows the connecting screen.
    public class StartTests
    {
        [Fact]
        public void ServicesInitialiseAfterTheirDependenciesAndTheConnectingScreenShows()
        {
            // Resetting before registering templates and starting keeps state from earlier tests
            // out of this run.
            HostLoop.Reset();
            MainScene.RegisterTemplates();
            HostLoop.Start();
            try
            {
                GameObject scene = MainScene.Make();
                var order = new List<Service>();
                // Handlers are attached before the scene is activated so no initialisation goes
                // unrecorded; inactive children are included.
                foreach (Service service in scene.GetComponentsInChildren<Service>(true))
                {
                    Service current = service;
                    service.Initialized += () => order.Add(current);
                }

                scene.SetActive(true);
                HostLoop.RunFrame(1f / 30f);
                HostLoop.RunFrame(1f / 30f);

                QXA root = scene.GetComponentInChildren<QXA>();
                UXA screens = scene.GetComponentInChildren<UXA>();
                Assert.Contains(root, order);
                foreach (Service service in order)
                {
                    foreach (FieldInfo field in service.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        var injected = field.GetCustomAttribute<SXF>();
                        var dependency = field.GetValue(service) as Service;
                        // Only fields marked SXF and not InitializationOptional that hold a
                        // Service are checked. A dependency missing from the order fails as well.
                        if (injected != null && !injected.InitializationOptional && dependency != null)
                        {
                            Assert.True(order.IndexOf(dependency) >= 0 && order.IndexOf(dependency) < order.IndexOf(service),
                                service.GetType().Name + " initialised before " + dependency.GetType().Name);
                        }
                    }
                }

                // Dialogs (a failed Play Games sign-in) may come first; the connecting screen follows.
                for (int frame = 0; frame < 300 && !screens.OW.Exists(activity => activity is ReconnectScene); frame++)
                {
                    // At most 300 frames of 1/30 s, ten seconds of loop time; the loop stops as
                    // soon as the connecting screen is present.
                    HostLoop.RunFrame(1f / 30f);
                }
                Assert.Contains(screens.OW, activity => activity is ReconnectScene);
            }
            finally
            {
                // Resetting in finally keeps a failed assert from leaving loop state behind.
                HostLoop.Reset();
            }
        }
    }
}
