/*
 * Holds a post's title, image link, target link and type as plain strings behind get/set
 * properties, with nothing validated or derived.
 */
using UnityEngine;

public class Post {
    private string _title;
    private string _imageUrl;
    private string _targetUrl;
    private string _type;

    /// <summary>
    /// The empty constructor leaves every field null until the setters run.
    /// </summary>
    public Post() { }

    public string Title {
        set { _title = value; }
        get { return _title; }
    }

    public string ImageUrl {
        set { _imageUrl = value; }
        get { return _imageUrl; }
    }

    public string TargetUrl {
        set { _targetUrl = value; }
        get { return _targetUrl; }
    }

    public string Type {
        set { _type = value; }
        get { return _type; }
    }

}
