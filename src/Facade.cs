using System;
using System.Collections.Generic;

/// <summary>
/// Holds the managers by name, and delivers each message to the command type registered for its
/// name (a new instance each time) and to the views registered for it.
/// </summary>
public class Facade {
    private Dictionary<string, object> managers = new Dictionary<string, object>();
    private Dictionary<string, Type> commands = new Dictionary<string, Type>();
    private Dictionary<string, List<IView>> views = new Dictionary<string, List<IView>>();

    public void AddManager(string name, object manager) {
        managers[name] = manager;
    }

    /// <summary>
    /// Null when nothing was added under that name.
    /// </summary>
    public T GetManager<T>(string name) where T : class {
        object manager;
        managers.TryGetValue(name, out manager);
        return manager as T;
    }

    public void RegisterCommand(string name, Type commandType) {
        commands[name] = commandType;
    }

    public void RegisterViewCommand(IView view, string[] names) {
        foreach (string name in names) {
            List<IView> list;
            if (!views.TryGetValue(name, out list)) {
                list = new List<IView>();
                views.Add(name, list);
            }
            if (!list.Contains(view)) {
                list.Add(view);
            }
        }
    }

    public void RemoveViewCommand(IView view, string[] names) {
        foreach (string name in names) {
            List<IView> list;
            if (views.TryGetValue(name, out list)) {
                list.Remove(view);
            }
        }
    }

    public void SendMessageCommand(string name, object body = null) {
        IMessage message = new Message(name, body);
        Type commandType;
        if (commands.TryGetValue(name, out commandType)) {
            ICommand command = (ICommand)Activator.CreateInstance(commandType);
            command.Execute(message);
        }
        List<IView> list;
        if (views.TryGetValue(name, out list)) {
            // A copy, so a view may register or remove views while it handles the message.
            foreach (IView view in list.ToArray()) {
                view.OnMessage(message);
            }
        }
    }
}
