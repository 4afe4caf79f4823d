/*
 * Console tool that splits the first .atlas file in the working directory at each blank line. It
 * writes the parts to name.txt, name2.txt and so on, then waits for input. With no atlas file,
 * indexing fails and the exception message is printed.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

static class Script
{
	static void Main(string[] args)
	{
		string[] files = Directory.GetFiles(".", "*.atlas");
		try
		{
			string path = files[0];
			using (StreamReader sr = new StreamReader(path))
			{
				string text = sr.ReadToEnd();
				string[] split = Regex.Split(text, "\n\n");
				for (int i = 0; i < split.Length; i++)
				{
					string name = Path.GetFileNameWithoutExtension(path) + (i + 1 == 1 ? string.Empty : "" + (i + 1)) + ".txt";
					Console.WriteLine(name);
					using (StreamWriter sw = new StreamWriter(name))
					{
						// Each part after the first gets a leading newline.
						if (i != 0) sw.Write("\n");
						sw.Write(split[i]);
						sw.Write("\n");
						sw.Close();
					}
				}
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
		}
		Console.WriteLine("Done");
		Console.Read();
	}
}
