using System;
using FenvaLin.ResourcesManagement.Handlers;
using UnityEngine;

namespace FenvaLin.ResourcesManagement.Loading
{
	/// <summary>
	/// Downloads the neural networks (the start-files sheet's rows of type Encog) and keeps each, read through EgReader, in
	/// DownloadedEncogData under its label. A file that EgReader cannot read is left out: the AI that needs it has none.
	/// </summary>
	public class BelviniaEncogDownloader : BelviniaFileDownloader
	{
		protected override void PostDownloading()
		{
			foreach (FileHandlerWithLocalContent fileHandler in fileHandlers)
			{
				try
				{
					byte[] content = fileHandler.HasContent ? fileHandler.Content : fileHandler.LocalContent;
					DownloadedEncogData.SaveNeuralNetwork(fileHandler.Label, EgReader.LoadNeuralNetwork(BelviNiaFilesDecoder.ContentToText(content)));
				}
				catch (Exception ex)
				{
					DownloadedEncogData.RemoveNeuralNetwork(fileHandler.Label);
					Debug.LogWarning("BelviniaEncogDownloader: " + fileHandler.Label + " is not a network file - " + ex.Message);
				}
			}
			DownloadedEncogData.NeuralNetworksLoaded = true;
			base.PostDownloading();
		}
	}
}
