using System;
using System.Collections.Generic;
using System.Linq;
using Encog.Util.Simple;

using Encog.Neural.Networks;
using Encog.Neural.Activation;

namespace FenvaLin.ResourcesManagement
{
        /// <summary>
        /// Static class responsible for holding all downloaded data required by encog (NeuralNetworks)
        /// </summary>
        public static class DownloadedEncogData
        {
//------------------------------------------------------- init

                /// <summary>
                /// Dictionary of neural networks, keyed by name.
                /// </summary>
                private static Dictionary<string, System.Object> neuralNetworks = null;

                /// <summary>
                /// True if neural networks are already loaded to DownloadedEncogData. False it need loading.
                /// </summary>
                private static bool neuralNetworksLoaded;
                public static bool NeuralNetworksLoaded { get { return neuralNetworksLoaded; } set { neuralNetworksLoaded = value; } }

//------------------------------------------------------- interface

                /// <summary>
                /// Add neural network to registered neural networks
                /// </summary>
                /// <param name="name">Neural network name</param>
                /// <param name="nn">Neural network container to add</param>
                public static void SaveNeuralNetwork(string name, BasicNetworkContainer nn)
                {
                        // Created lazily on first save or load, so the dictionary may still be
                        // null before either runs.
                        if (neuralNetworks == null)
                                neuralNetworks = new Dictionary<string, object>();

                        // Duplicate names only trigger a warning; the new container still replaces
                        // the old one below.
                        if (neuralNetworks.ContainsKey(name))
                                UnityEngine.Debug.LogWarning("[DownloadedEncogData] [SaveNeuralNetwork] Overriding nn: " + name);

                        // Indexer assignment overwrites instead of throwing as Add would; a null
                        // name still throws.
                        neuralNetworks[name] = nn;
                }

                /// <summary>
                /// Get neural network from registered neural networks
                /// </summary>
                /// <param name="name">Neural network name</param>
                public static BasicNetworkContainer LoadNeuralNetwork(string name)
                {
                        // Lazy creation lets a lookup before any save return null rather than
                        // throw.
                        if (neuralNetworks == null)
                                neuralNetworks = new Dictionary<string, object>();

                        // Both a missing name and a stored value that is not a
                        // BasicNetworkContainer give null.
                        if (neuralNetworks.ContainsKey(name))
                                return neuralNetworks[name] as BasicNetworkContainer;

                        return null;
                }

                /// <summary>
                /// Unregister a neural network
                /// </summary>
                public static void RemoveNeuralNetwork(string name)
                {
                        if ((neuralNetworks != null) && (neuralNetworks.ContainsKey(name)))
                                neuralNetworks.Remove(name);
                }



                /// <summary>
                /// Completely clean all loaded and saved data
                /// </summary>
                public static void ClearData()
                {
                        // Empties the dictionary but keeps it, and leaves NeuralNetworksLoaded
                        // unchanged.
                        if (neuralNetworks != null)
                            neuralNetworks.Clear();
                }
        }
}
