/// <summary>
/// Abstract base holding the sort keys shared by sortable items: sort number, favorite, a GotTime
/// string, rarity and cost, each a plain get/set field. Subclasses implement Sort, which takes a
/// running result and another item.
/// </summary>
public abstract class Sortable<T> where T : class
{
	private int m_SortNo;

	private int m_Favorite;

	private string m_GotTime;

	private int m_Rarity;

	private int m_Cost;

	public string GotTime
	{
		get
		{
			return this.m_GotTime;
		}
		set
		{
			this.m_GotTime = value;
		}
	}

	public int Favorite
	{
		get
		{
			return this.m_Favorite;
		}
		set
		{
			this.m_Favorite = value;
		}
	}

	public int Cost
	{
		get
		{
			return this.m_Cost;
		}
		set
		{
			this.m_Cost = value;
		}
	}

	public int Rarity
	{
		get
		{
			return this.m_Rarity;
		}
		set
		{
			this.m_Rarity = value;
		}
	}

	public int SortNo
	{
		get
		{
			return this.m_SortNo;
		}
		set
		{
			this.m_SortNo = value;
		}
	}

	public abstract int Sort(int result, T data);
}
