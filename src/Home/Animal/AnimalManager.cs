/*
 * Keeps a pool of animal controllers for each animal type and picks which type to spawn by
 * weighted chance. Building the singleton enumerates every DataModel.Animal.Type and launches
 * MaxSpawnCount creation coroutines per type. Each finished AnimalObject hands its controller to
 * OnHideObject, which pushes it on the matching stack. SpawnAnimal pops a controller and starts
 * it, and when the animal leaves, the same callback returns it to the stack. Popping and pushing
 * both lock one shared object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using DataModel.Animal;

namespace Home.Animal {
    public class AnimalManager {
        public static AnimalManager Instance { get; private set; }

        public static void Initialize() {
            Instance = new AnimalManager();
        }
        /// <summary>
        /// Must follow Initialize, because Instance is dereferenced directly; it clears every pool
        /// stack before dropping the singleton.
        /// </summary>
        public static void Destroy() {
            for (int i = 0, count = Instance.animalObjectCaches.Length; i < count; ++i) {
                Instance.animalObjectCaches[i].ClearCache();
            }
            Instance.animalObjectCaches = null;
            Instance = null;
        }

        private class AnimalCacheObject {
            private readonly IAnimal animalData;
            public readonly int AnimalID;
            public readonly int SpawnRate; // 出現率
            private readonly Stack<AnimalCtrl> objectStack;
            /// <summary>
            /// True whenever the stack is empty, including before the creation coroutines have
            /// filled it, so early spawns fail.
            /// </summary>
            public bool IsAllCacheSpawn { get { return objectStack.Count == 0; } }

            public AnimalCacheObject(IAnimal animalData) {
                this.animalData = animalData;
                this.AnimalID = animalData.ID;
                this.SpawnRate = animalData.Rate;
                this.objectStack = new Stack<AnimalCtrl>();
            }

            /// <summary>
            /// Objects reach objectStack only later, when each launched coroutine calls
            /// onHideObject after its end-of-frame wait.
            /// </summary>
            public void CreateCache(Action<IAnimal, AnimalCtrl> onHideObject) {
                var launcher = Game.Instance.Launcher;
                for( int i = 0; i < this.animalData.MaxSpawnCount; ++i ) {
                    launcher.Launch(AnimalObject.Create(this.animalData, onHideObject));
                }
            }
            /// <summary>
            /// The popped controller leaves the pool until Unspawn pushes it back.
            /// </summary>
            public void Spawn() {
                if( this.IsAllCacheSpawn ) {
                    return;
                }
                AnimalCtrl actrl = this.objectStack.Pop();
                actrl.Change((int)AnimalCtrl.Mode.Start, true);
            }
            public void Unspawn(AnimalCtrl ctrl) {
                this.objectStack.Push(ctrl);
            }
            public void ClearCache() {
                this.objectStack.Clear();
            }
        }
        private AnimalCacheObject[] animalObjectCaches;

        private AnimalManager() {
            Array animalTypes = System.Enum.GetValues(typeof(DataModel.Animal.Type));
            int animalCount = animalTypes.Length;
            this.animalObjectCaches = new AnimalCacheObject[animalCount];
            for( int i = 0; i < animalCount; ++i ) {
                IAnimal animalData = Model.Instance.D.City.GetAnimalData((DataModel.Animal.Type)animalTypes.GetValue(i));
                this.animalObjectCaches[i] = new AnimalCacheObject(animalData);
                this.animalObjectCaches[i].CreateCache(this.OnHideObject);
            }
            // Sorts ascending by SpawnRate; OnHideObject finds pools by AnimalID, so reordering
            // does not misroute returning controllers.
            Array.Sort(this.animalObjectCaches, delegate (AnimalCacheObject a, AnimalCacheObject b) {
                return a.SpawnRate.CompareTo(b.SpawnRate);
            });
        }
        private static readonly object lockObject = new object();
        public bool SpawnAnimal() {
            // Treats the sorted rates as consecutive bands of 0-99. With rates 10, 30, 60 and a
            // roll of 35, the first check fails (10 ≤ 35, roll becomes 25) and the second succeeds
            // (30 > 25), picking index 1.
            int randomRate = UnityEngine.Random.Range(0, 100);

            int index = -1;
            int max = this.animalObjectCaches.Length;
            while( ++index < max ) {
                if( this.animalObjectCaches[index].SpawnRate > randomRate ) {
                    break;
                }
                // 乱数値を以下の種族を開始値とする
                randomRate -= this.animalObjectCaches[index].SpawnRate;
            }

            // If the rates sum to no more than the roll, the loop runs off the end and nothing
            // spawns.
            if( index < 0 || max <= index ) {
                return false;
            }
            lock( lockObject ) {
                AnimalCacheObject acobj = this.animalObjectCaches[index];
                // A chosen type with an empty pool fails without trying another type.
                if( acobj.IsAllCacheSpawn ) {
                    return false;
                }
                acobj.Spawn();
            }
            return true;
        }
        /// <summary>
        /// Returns the controller to the first pool whose AnimalID matches; runs both at creation
        /// and when an animal leaves.
        /// </summary>
        private void OnHideObject(IAnimal data, AnimalCtrl ctrl) {
            lock( lockObject ) {
                for( int i = 0, max = animalObjectCaches.Length; i < max; ++i ) {
                        AnimalCacheObject acobj = this.animalObjectCaches[i];
                    if( acobj.AnimalID == data.ID ) {
                        acobj.Unspawn(ctrl);
                        break;
                    }
                }
            }
        }
    }
}
