/*
 * Keeps the installed-option rows in an ArrayList and returns them cast to
 * DataForInstalledOptionGrid, so callers get typed entries by index.
 */
namespace BelneVel.InstallTech
{
	using System.Collections;

	internal class ArrayListAllOptions
	{
		private ArrayList al;

		internal ArrayListAllOptions()
		{
			this.al = new ArrayList();
		}

		/// <summary>
		/// True when an option of that name is already in the list.
		/// </summary>
		internal bool CheckIfOptionIsAvailable(string optionName)
		{
			// This is a linear scan, and the name test is an exact, case-sensitive string
			// comparison, so "Foo" and "foo" count as different options.
			for(int index = 0; index < al.Count; index++)
			{
				if(((DataForInstalledOptionGrid)this.al[index]).FileName == optionName)
				{
					return true;
				}
			}
			return false;
		}
		internal void Add(DataForInstalledOptionGrid dataNewOpt)
		{
			this.al.Add(dataNewOpt);
		}


		internal int Count()
		{
			return this.al.Count;
		}

		internal DataForInstalledOptionGrid this[int index]
		{
			get
			{
				return (DataForInstalledOptionGrid)this.al[index];
			}
		}
	}
}
