/*
 * Entries and tables share one interface, so a table can appear in another table's results as an
 * entry. ILTValue adds a typed payload, and ILTInstanceObject lets an object produce another
 * ILTObject.
 */
using System;
using System.Collections.Generic;

// The loot-table interfaces that ILootTable.cs implements, and the handler of its PostResultEval event.
public delegate void ResultEventHandler( object sender, ResultEventArgs e );

public interface ILTObject
{
    double Probability { get; set; }
    bool Unique { get; set; }
    bool Guaranteed { get; set; }
    bool Enabled { get; set; }
    ILTTable Table { get; set; }

    void vOnPreResultEval( EventArgs p_Args );
    void vOnHit( EventArgs p_Args );
    void vOnPostResultEval( ResultEventArgs p_Args );
}

public interface ILTValue<T>
{
    T Value { get; }
}

public interface ILTTable : ILTObject
{
    List<ILTObject> Results { get; }
}

public interface ILTInstanceObject
{
    ILTObject CreateInstance();
}
