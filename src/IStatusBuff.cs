using UnityEngine;

/// <summary>
/// Баф, имеющий статус. На одном юните только один баф определённого статуса.
/// </summary>
public interface IStatusBuff
{
    /// <summary>
    /// The status identifies the kind. Adding a second buff of the same status updates the existing
    /// one.
    /// </summary>
    BuffStatus Status { get; }
}
