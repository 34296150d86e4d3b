/// <summary>
/// Handler of ActivityTemplate.Activity; args.Status is an ActiveStatus value.
/// </summary>
public delegate void ActiveEventHandler(object sender, ActiveEventArgs args);
