/// <summary>
/// Callback contract notified through onChange when observed data changes.
/// </summary>
public interface IDataSetObserver
{
	void onChange();
}
