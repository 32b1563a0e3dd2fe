/*
 * Keeps players in a binary search tree ordered by string.CompareTo on UserName, with parent links
 * so a removed node's child can be re-attached above it. AddClient, FindClient and DeleteClient
 * all walk down from TreeHead the same way: left when the stored name sorts after the key, right
 * otherwise. AddClient either places a new leaf or replaces the Player under an equal name, and
 * DeleteClient splices the found node out. ItemAmount changes through Interlocked, while link
 * updates take only a lock on the found node during removal. No rebalancing is done, so inserting
 * names in sorted order gives a chain as deep as the number of players.
 */
using System;
using System.Threading;

namespace ClientInterface
{
    /// <summary>
    /// Unbalanced binary search tree of players keyed by ordinal-culture CompareTo on UserName.
    /// </summary>
    public class PlayerTree
    {
        public class TreeItem
        {
            public TreeItem Left;
            public TreeItem Right;
            /// <summary>
            /// Parent link, null for the head; AddClient sets it and DeleteClient rewires it
            /// whenever a child moves up.
            /// </summary>
            public TreeItem Previos;
            public Player Client;
            public TreeItem (Player Client)
            {
                this.Client = Client;
            }
            /// <summary>
            /// Unlinks the whole subtree from the bottom up; Previos links are left as they are.
            /// </summary>
            public void DeleteAll()
            {
                if (Left != null)
                    Left.DeleteAll();
                if (Right != null)
                    Right.DeleteAll();
                Left = Right = null;
            }
        }
        private TreeItem TreeHead;
        /// <summary>
        /// Node count, incremented once per new node and decremented once per removal.
        /// </summary>
        int ItemAmount = 0;
        public PlayerTree()
        {

        }
        //Добавление клиента в дерево
        //Возвращает true если добавление успешно и false в противном случае
        public bool AddClient(Player Client)
        {
            // Empty tree: the first player becomes the head.
            if (TreeHead == null)
            {
                TreeHead = new TreeItem(Client);
                Interlocked.Increment(ref ItemAmount); 
                return true;
            }
            TreeItem PosItem = TreeHead;
            while (PosItem != null)
            {
                // A positive result means the stored name sorts after the new one, so the walk
                // goes left; for example, a node "kate" sends "anna" to its left.
                int comp = PosItem.Client.UserName.CompareTo(Client.UserName);
                if (comp == 0)                  //  клиент уже есть в дереве
                {
                    // An equal name swaps in the new Player object and keeps the node and the
                    // count unchanged.
                    PosItem.Client = Client;
                    return true;
                }
                if (comp > 0)
                {
                    if (PosItem.Left != null)
                        PosItem = PosItem.Left;
                    else
                    {
                        // The new leaf gets its parent link at once, because DeleteClient relies
                        // on Previos to unlink it later.
                        PosItem.Left = new TreeItem(Client);
                        PosItem.Left.Previos = PosItem;
                        Interlocked.Increment(ref ItemAmount); 
                        return true;
                    }
                    continue;
                }
                else
                {
                    if (PosItem.Right != null)
                        PosItem = PosItem.Right;
                    else
                    {
                        PosItem.Right = new TreeItem(Client);
                        PosItem.Right.Previos = PosItem;
                        Interlocked.Increment(ref ItemAmount); 
                        return true;
                    }
                    continue;
                }
            }
            return false;
        }
        //Удаление клиента
        public void DeleteClient(string UserName)
        {
            TreeItem PosItem = TreeHead;
            int comp;
            // Tells which child link of the parent points at the found node.
            bool FromRight = false;
            while (PosItem != null)
            {
                // Same descent as AddClient, so a name is found along the path it was inserted on.
                comp = PosItem.Client.UserName.CompareTo(UserName);
                //Клиент найден
                if (comp == 0)
                {
                    lock (PosItem)
                    {
                        // A leaf is removed by clearing the parent's link, or the head when it is
                        // the only node.
                        if (PosItem.Left == null && PosItem.Right == null)
                        {
                            if (PosItem == TreeHead)
                                TreeHead = null;
                            else
                                if (FromRight)
                                    PosItem.Previos.Right = null;
                                else
                                    PosItem.Previos.Left = null;
                        }
                        else
                        if (PosItem.Left == null)   //Левого нет
                        {
                            if (PosItem == TreeHead)
                                TreeHead = PosItem.Right;
                            else
                            if (FromRight)
                                PosItem.Previos.Right = PosItem.Right;
                            else
                                PosItem.Previos.Left = PosItem.Right;
                            // The single child moves up a level and takes over the removed node's
                            // parent, which is null when the head is removed.
                            PosItem.Right.Previos = PosItem.Previos;
                        }
                        else
                        if (PosItem.Right == null)     //Правого нет
                        {
                            if (PosItem == TreeHead)
                                TreeHead = PosItem.Left;
                            else
                            if (FromRight)
                                PosItem.Previos.Right = PosItem.Left;
                            else
                                PosItem.Previos.Left = PosItem.Left;
                            PosItem.Left.Previos = PosItem.Previos;
                        }
                        else
                        {
                            // With two children the right subtree takes the node's place and the
                            // left subtree hangs under the leftmost node of the right one, so
                            // order is kept but depth can grow.
                            TreeItem LeftItem = PosItem.Left;
                            // Example: removing "m" with left child "c" and right child "t", whose
                            // leftmost node is "p": "t" takes the place of "m" and "c" becomes the
                            // left child of "p".
                            if (PosItem == TreeHead)
                                TreeHead = PosItem.Right;
                            else
                                if (FromRight)
                                PosItem.Previos.Right = PosItem.Right;
                            else
                                PosItem.Previos.Left = PosItem.Right;
                            PosItem.Right.Previos = PosItem.Previos;
                            PosItem = PosItem.Right;
                            while (PosItem.Left != null)
                            {
                                PosItem = PosItem.Left;
                            }
                            PosItem.Left = LeftItem;
                            LeftItem.Previos = PosItem;
                        }
                    }
                    // Only reached on a match; an unknown name walks to a null link and leaves the
                    // tree and count untouched.
                    Interlocked.Decrement(ref ItemAmount); 
                    break;
                }
                else                    // Клиента нужно искать дальше
                    if (comp > 0)
                {
                    PosItem = PosItem.Left;
                    FromRight = false;
                }
                else
                {
                    PosItem = PosItem.Right;
                    FromRight = true;                        
                }
            }
        }
        public void DeleteAll()
        {
            if (TreeHead == null)
                return;
            // Breaks all links below the head recursively, so a very deep chain means equally deep
            // recursion.
            TreeHead.DeleteAll();
            TreeHead = null;
        }
        //Поиск клиента в дереве
        public Player FindClient(string UserName)
        {
            TreeItem PosItem = TreeHead;
            while (PosItem != null)
            {
                // Positive goes left, negative goes right, mirroring AddClient.
                int comp = PosItem.Client.UserName.CompareTo(UserName);
                if (comp == 0)          //Клиент найден, возвращаем
                    return PosItem.Client;
                if (comp > 0)
                    PosItem = PosItem.Left; //ищем дальше
                else PosItem = PosItem.Right;   //Ищем дальше
            }
            // Also returned for an empty tree.
            return null;            // Не нашли
        }
    }
}
