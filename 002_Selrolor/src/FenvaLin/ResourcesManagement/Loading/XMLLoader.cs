/*
 * Declares an empty XMLLoader class with no members.
 */
using System.Xml.Serialization;
using FenvaLin.FileManagement;


namespace FenvaLin.ResourcesManagement.Loading
{
	public class XMLLoader
	{
	}
}
