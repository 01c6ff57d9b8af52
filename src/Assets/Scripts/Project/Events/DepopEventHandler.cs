/// <summary>
/// Event signature that receives a sender and its DepopEventArgs.
/// </summary>
public delegate void DepopEventHandler(object sender, DepopEventArgs e);
