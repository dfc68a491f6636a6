/*
 * Declares two members for a main form: a mouse-move callback taking x and y coordinates, and an
 * integer show-time query.
 */
namespace ixroza.RemoteAccess.ExpertI.Viewer
{
  public interface IRemoteViewerMainForm
  {
    void OnClientMenuIconMouseMove(int x, int y);

    int GetClientMenuIconShowTime();
  }
}
