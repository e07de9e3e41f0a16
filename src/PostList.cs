/*
 * Wraps a growable list of posts together with a free-form last-update string.
 */
using UnityEngine;
using System.Collections.Generic;


public class PostList {

    public PostList() {
        Posts = new List<Post>();   
    }

    public List<Post> Posts { get; private set; }

    public string LastUpdate { get; set; }

}
