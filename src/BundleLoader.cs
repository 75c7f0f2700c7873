// TODO issue 5: BundleLoader
public class BundleLoader
{
	public void addDownload(string aFolder, string aName) { }
	public void startDownloads() { }
	public bool update() { return false; }
	public float getProgress() { return 0; }
}
