/*
 * Implements a weighted loot table whose entries carry a probability weight plus unique,
 * guaranteed and enabled flags. A table is itself an entry, so tables can nest. Reading Results
 * fires each entry's pre-evaluation event, adds every enabled guaranteed entry, and then makes
 * weighted draws among the enabled non-guaranteed entries for the rest of Count. Hits on nested
 * tables expand into that table's own Results, instanceable entries are cloned, and null entries
 * use up a draw without adding anything. Each result then gets a post-evaluation event that
 * carries the whole list.
 */
using System;
using System.Collections.Generic;

public class ResultEventArgs : EventArgs
{
	public List<ILTObject> Result { get; private set; }
	public ResultEventArgs(List<ILTObject> p_result)
	{
		Result = p_result;
	}
}

public class CLTObject : ILTObject
{
	public event EventHandler PreResultEval;
	public event EventHandler Hit;
	public event ResultEventHandler PostResultEval;
	
	private double m_rProbability = 0.0;
	/// <summary>
	/// Probability is a relative weight, not a fraction, and each draw compares the roll against
	/// the sum of the weights still eligible.
	/// </summary>
	public double Probability
	{
		get { return m_rProbability; }
		set{ m_rProbability = value; }
	}
	
	private bool m_fUnique = false;
	/// <summary>
	/// A unique entry is added at most once per evaluation of its table and is removed from the
	/// candidates once it is drawn.
	/// </summary>
	public bool Unique
	{
		get { return m_fUnique; }
		set{ m_fUnique = value; }
	}
	
	/// <summary>
	/// Guaranteed entries are added before any roll, and each one reduces the number of weighted
	/// draws.
	/// </summary>
	private bool m_fGuaranteed = false;
	public bool Guaranteed
	{
		get { return m_fGuaranteed; }
		set{ m_fGuaranteed = value; }
	}
	
	private bool m_fEnabled = true;
	public bool Enabled
	{
		get { return m_fEnabled; }
		set{ m_fEnabled = value; }
	}
	
	private ILTTable m_Table;
	public ILTTable Table
	{
		get { return m_Table; }
		set{ m_Table = value; }
	}
	
	public CLTObject()
	{
		m_rProbability = 1.0;
		m_fUnique = false;
		m_fGuaranteed = false;
		m_fEnabled = true;
	}
	
	public CLTObject(double p_rProbability, bool p_fUnique = false, bool p_fGuaranteed = false, bool p_fEnabled = true)
	{
		m_rProbability = p_rProbability;
		m_fUnique = p_fUnique;
		m_fGuaranteed = p_fGuaranteed;
		m_fEnabled = p_fEnabled;
	}
	
	public virtual void vOnPreResultEval(EventArgs p_Args)
	{
		if (PreResultEval != null)
		{
			PreResultEval(this, p_Args);
		}
	}
	
	public virtual void vOnHit(EventArgs p_Args)
	{
		if (Hit != null)
		{
			Hit(this, p_Args);
		}
	}
	
	public virtual void vOnPostResultEval(ResultEventArgs p_Args)
	{
		if (PostResultEval != null)
		{
			PostResultEval(this, p_Args);
		}
	}
}

public class CLTValue<T> : CLTObject, ILTValue<T>
{
	private T m_Value;
	
	public CLTValue(T p_Value)
		: base()
	{
		m_Value = p_Value;
	}
	
	public CLTValue(T p_Value, double p_rProbability, bool p_fUnique = false, bool p_fGuaranteed = false, bool p_fEnabled = true)
		: base(p_rProbability,p_fUnique,p_fGuaranteed,p_fEnabled)
	{
		m_Value = p_Value;
	}
	
	public T Value
	{
		get { return m_Value; }
	}
	
}

/// <summary>
/// Represents an empty slot, which can be drawn and fires Hit but is never put into the result
/// list.
/// </summary>
public class CLTNull : CLTValue<object>
{
	public CLTNull()
		: base(null)
	{
	}
	
	public CLTNull(double p_rProbability, bool p_fUnique = false, bool p_fGuaranteed = false, bool p_fEnabled = true)
		: base(null,p_rProbability,p_fUnique,p_fGuaranteed,p_fEnabled)
	{
	}
}

public class CLTInstanceObject : CLTObject, ILTInstanceObject
{
	public CLTInstanceObject()
	{
	
	}
	
	/// <summary>
	/// Builds a new object of the runtime type with its public parameterless constructor, so the
	/// copy has default settings instead of this entry's weight and flags.
	/// </summary>
	public virtual ILTObject CreateInstance()
	{
		return (ILTObject)Activator.CreateInstance(this.GetType());
	}
}

#region ILTTable

public class CLTTable : CLTObject, ILTTable
{
	/// <summary>
	/// This list is shared by reference with the list passed to the constructor, so later edits to
	/// that list change the table.
	/// </summary>
	private List<ILTObject> m_lstContents = new List<ILTObject>();
	private int m_nCount = 0;

	//Uniqueness tracking;
	private List<ILTObject> m_lstUnique = new List<ILTObject>();
	
	public CLTTable()
		: base()
	{
	}
	
	public CLTTable(List<ILTObject> p_lstContents, int p_nCount, double p_rProbability = 1.0f, bool p_fUnique = false, bool p_fGuaranteed = false, bool p_fEnabled = true)
		: base(p_rProbability,p_fUnique,p_fGuaranteed,p_fEnabled)
	{
		if(p_lstContents != null){
			m_lstContents = p_lstContents;
		}else{
			m_lstContents = new List<ILTObject>();
		}
		m_nCount = p_nCount;
	}
	
	public int Count
	{
		get { return m_nCount; }
		set{ m_nCount = value; }
	}
	
	public List<ILTObject> Contents
	{
		get { return m_lstContents; }
	}
	
	public virtual List<ILTObject> Results
	{
		get{
			//Some data:
			int t_nRegularDrop = 0;
			int t_nGuaranteedHit = 0;
			
			//Some variables for helping us:
			List<ILTObject> t_lstResult = new List<ILTObject>();
			// The list is reset on each read, so uniqueness holds only within one evaluation, and
			// nested tables keep their own lists.
			m_lstUnique = new List<ILTObject>();
			
			foreach(ILTObject t_obj in m_lstContents)
			{
				t_obj.vOnPreResultEval(EventArgs.Empty);
			}
			
			foreach(ILTObject t_obj in m_lstContents.FindAll((e)=>{return e.Guaranteed && e.Enabled;}))
			{
				t_nGuaranteedHit ++;
				vAddToResult(t_lstResult,t_obj);
			}
			
			// A Count of 3 with one guaranteed hit leaves 2 weighted draws. If guaranteed hits
			// exceed Count, the value goes negative and no draws happen.
			t_nRegularDrop = m_nCount - t_nGuaranteedHit;
	
			// FindAll returns a new list, so removing unique entries from it leaves the table's
			// contents unchanged.
			List<ILTObject> t_lstRegularDrops = m_lstContents.FindAll((e)=>{return !e.Guaranteed && e.Enabled;});
			
			//Loops for the number of regular drops required;
			for (int i=0; i < t_nRegularDrop; i++)
			{
				//Calculate sum of remaining probabilities;
				double t_rSumOfRemainingProbabilities = 0.0;
				foreach(ILTObject t_obj in t_lstRegularDrops)
				{
					t_rSumOfRemainingProbabilities += t_obj.Probability;
				}
				
				// With weights 1, 3 and 6 the sum is 10. A roll of 2.5 passes the first entry
				// (cumulative 1) and lands on the second (cumulative 4).
				double t_rDiceRoll = CRandomizer.dRandomInRange(0.0f, t_rSumOfRemainingProbabilities);
				
				double t_rCumulativeProbabilitySeen = 0.0;
				//Loops over all remaining;
				foreach(ILTObject t_obj in t_lstRegularDrops)
				{
					t_rCumulativeProbabilitySeen += t_obj.Probability;
					if (t_rDiceRoll < t_rCumulativeProbabilitySeen)
					{
						// The break that follows ends the enumeration right after the list is
						// modified.
						if(t_obj.Unique)
						{
							//Remove to make sure we don't get dupes;
							t_lstRegularDrops.Remove(t_obj);
						}
						vAddToResult(t_lstResult,t_obj);
						break;
					}
				}
				
				//Next iteration.
			}
			
			ResultEventArgs t_ResultEventArgs = new ResultEventArgs(t_lstResult);
			foreach(ILTObject t_obj in t_lstResult)
			{
				t_obj.vOnPostResultEval(t_ResultEventArgs);
			}
			
			return t_lstResult;
		}
	}
	
	private void vAddToResult(List<ILTObject> p_lst, ILTObject p_obj)
	{
		//Only if we can hit this entry again;  and we are not hitting it unique again;
		if(!p_obj.Unique || !m_lstUnique.Contains(p_obj)){
			//Keep track of hits on this object;
			if(p_obj.Unique)
			{
				m_lstUnique.Add(p_obj);
			}
			//Don't add empty slots;
			if (!(p_obj is CLTNull))
			{
				//Drop contains another table... Drop from THAT table instead.
				if(p_obj is ILTTable)
				{
					// The nested table's results are added in its place, and the nested table
					// itself gets no Hit event.
					p_lst.AddRange(((ILTTable)p_obj).Results);
				}else{
					//Register as normal item;
					ILTObject t_obj = p_obj;
					// The clone, not the table entry, goes into the results, while Hit still fires
					// on the original entry.
					if(p_obj is ILTInstanceObject)
					{
						//We have an instanceable item, let us clone it.
						t_obj = ((ILTInstanceObject)p_obj).CreateInstance();
					}
					p_lst.Add(t_obj);
					p_obj.vOnHit(EventArgs.Empty);
				}
			}else{
				p_obj.vOnHit(EventArgs.Empty);
			}
		}
	}
	
	public virtual void vClearContents()
	{
		m_lstContents = new List<ILTObject>();
	}
	
	public virtual void vAddEntry(ILTObject p_entry)
	{
		m_lstContents.Add(p_entry);
		p_entry.Table = this;
	}

	public virtual void vAddEntry(ILTObject p_entry,double p_rProbability, bool p_fUnique = false, bool p_fGuaranteed = false, bool p_fEnabled = true)
	{
		p_entry.Probability = p_rProbability;
		p_entry.Unique = p_fUnique;
		p_entry.Guaranteed = p_fGuaranteed;
		p_entry.Enabled = p_fEnabled;
		p_entry.Table = this;
		
		m_lstContents.Add(p_entry);
	}

	public virtual void vRemoveEntry(ILTObject p_entry)
	{
		m_lstContents.Remove(p_entry);
		p_entry.Table = null;
	}

	public virtual void vRemoveEntry(int p_nIndex)
	{
		if (p_nIndex < m_lstContents.Count)
		{
			ILTObject t_entry = m_lstContents[p_nIndex];
			t_entry.Table = null;
			m_lstContents.RemoveAt(p_nIndex);
		}
	}
}

#endregion
